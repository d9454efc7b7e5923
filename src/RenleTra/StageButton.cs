/*
 * Shows a stage's tooltip on hover and hides it on exit or press. The stage number, level and
 * weapon come from the stage list entry at index id and are formatted with a localized template
 * into the shared message panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RenleTra
{
	public class StageButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
	{
		UI_Messanger messanger;
		public int id;
		public Vector3 msgOffset;
		private StagesData.Stage stage;
		private HeroWeaponUpgradeManager weaponManager;

		void Awake()
		{
			messanger = FindObjectOfType<UI_Messanger>();
		}

		// Use this for initialization
		void Start()
		{
			// id is a zero-based index into the stages list; Start must run before any hover reads
			// stage.
			stage = Singleton<GameSettings>.Instance.GlobalParams.stagesData.stages[id];
			weaponManager = GameManager.instance.heroWeaponUpgradeManager;
		}

		void Update()
		{
		}

		/// <summary>
		/// The button's click, which Unity sends only while the stage is open.
		/// </summary>
		public void SelectStage()
		{
			Singleton<GameSettings>.Instance.SelectStage(id);
		}

		public void OnPointerEnter(PointerEventData data)
		{
			if (GameManager.instance.showDebugLogs)
			{
				Debug.Log("OnPointerEnter");
			}
			// Shown values are one-based, so id 0 reads as stage 1. The weapon shows as its number
			// unless the upgrade manager exists, in which case its localized name is used.
			string weaponName = (stage.weaponIndex+1).ToString();
			if (weaponManager != null)
			{
				weaponName = Singleton<GameSettings>.Instance.local.w_names[stage.weaponIndex];
			}
			messanger.SetMsgText( 
			     	string.Format (Singleton<GameSettings>.Instance.local.st_btn_tooltip,
			     		id+1,
			     		stage.anarchyLevel+1,
			     		weaponName
			     )
			);
			messanger.SetMsgPos(transform.position + msgOffset);
			messanger.ShowMsg(true);
		}

		public void OnPointerExit(PointerEventData data)
		{
			if (GameManager.instance.showDebugLogs)
			{
				Debug.Log("OnPointerExit");
			}
			messanger.ShowMsg(false);
		}

		public void OnPointerDown(PointerEventData data)
		{
			if (GameManager.instance.showDebugLogs)
			{
				Debug.Log("OnPointerDown");
			}
			messanger.ShowMsg(false);
		}
	}
}
