/*
 * Shows a tooltip while the element is hovered, and reports hover enter, exit and press for
 * elementId to optional callbacks; the enter callback supplies the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RenleTra
{
	public class TooltipElement : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
	{
		UI_Messanger messanger;
		public int elementId;
		public Vector3 msgOffset;
		public System.Action<int> onPointerEnter;
		public System.Action<int> onPointerExit;
		public System.Action<int> onPointerDown;
		string _tooltipText;

		void Awake()
		{
			messanger = FindObjectOfType<UI_Messanger>();
			if (messanger == null)
			{
				Debug.Log("cant find UI_Messanger");
			}
		}

		public void SetTooltipText(string txt)
		{
			_tooltipText = txt;
		}
		public void OnPointerEnter(PointerEventData data)
		{
			Debug.Log("OnPointerEnter");
			// The text is cleared first, so the panel shows only text set through SetTooltipText
			// during the enter callback; if the callback sets none, no panel appears.
			SetTooltipText(string.Empty);
			if (onPointerEnter != null)
			{
				onPointerEnter(elementId);
			}
			if (_tooltipText != string.Empty)
			{
				messanger.SetMsgText(_tooltipText);
				messanger.SetMsgPos(transform.position + msgOffset);
				messanger.ShowMsg(true);
			}
		}

		public void OnPointerExit(PointerEventData data)
		{
			if (onPointerExit != null)
			{
				onPointerExit(elementId);
			}
			// Exit and press always hide the panel, even when enter showed none.
			messanger.ShowMsg(false);
		}

		public void OnPointerDown(PointerEventData data)
		{
			if (onPointerDown != null)
			{
				onPointerDown(elementId);
			}
			messanger.ShowMsg(false);
		}
	}
}
