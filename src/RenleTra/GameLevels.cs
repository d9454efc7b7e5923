/*
 * Lays out and styles a grid of stage-select buttons each time the object is enabled. Init reads
 * the number of opened stages from the saves and calls ChangeBtnsSize, which walks g_levels in
 * order. Each button gets the shared colors and sprite, its label and frame image are restyled,
 * and its parent panel is moved down by row. Only the first opens buttons stay clickable. The main
 * panel is finally resized from the last button's position and the row count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace RenleTra
{
	public class GameLevels : MonoBehaviour {

		[System.Serializable]
		public class GameLevel
		{
			public int anarchyLevel;
			public Button button;
			public Image sideIcon;
		}

		public Image mainPanel;
		public List<GameLevel> g_levels = new List<GameLevel>();
		public Sprite btnSprite;		
		public Vector2 buttonsSize = new Vector2 (40, 40);
		public Vector2 btnIntervals = new Vector2 (30, 30);
		public float frameWidth = 5;
		public float panelH = 60;
		public Color textColor = Color.white;
		public Vector2 textOffset;
		public Vector2 sideIconOffset;
		public int buttonsInPanel = 5;
		public int panelCount = 3;


		public Color btnNormalColor = Color.white;
		public Color btnHighlightedColor = Color.red;
		public Color btnPressedColor = Color.blue;
		public Color btnDisabledColor = Color.gray;

		
		/// <summary>
		/// Places the level's side icon at sideIconOffset within its parent; levels without an icon
		/// are skipped.
		/// </summary>
		private void ChangeSideIcon(GameLevel gl) {
			if (gl.sideIcon == null)
				return;
			RectTransform btnRT = (RectTransform)gl.button.transform;
			Vector2 pos = btnRT.anchoredPosition;

			RectTransform iconRT = (RectTransform)gl.sideIcon.transform;
			iconRT.anchoredPosition = sideIconOffset;
		}

		/// <summary>
		/// opens counts clickable buttons from the start of the list, e.g. opens 3 makes buttons 0
		/// to 2 interactable and the rest disabled.
		/// </summary>
		private void ChangeBtnsSize(int opens = 1) {

			float prevPos = btnIntervals.x;
			float initialY = btnIntervals.y;
			int index = 0;
			int panelIndex = 0;
			int openI = 0;
			foreach (GameLevel gl in g_levels) {
				
				var defaultColorTint = gl.button.colors;
				defaultColorTint.normalColor = btnNormalColor;
				defaultColorTint.highlightedColor = btnHighlightedColor;
				defaultColorTint.pressedColor = btnPressedColor;
				defaultColorTint.disabledColor = btnDisabledColor;
				gl.button.colors = defaultColorTint;
				gl.button.interactable = openI < opens;

				//set border sprite
				gl.button.image.sprite = this.btnSprite;
				
				//CHANGE TEXT PARAMS
				var text = gl.button.transform.FindChild ("Text");
				if (text != null) {
					RectTransform txtRT = (RectTransform)text;
					txtRT.anchoredPosition = textOffset;
					Text txt = text.GetComponent<Text>();
					txt.color = this.textColor;
				}
				//CHANGE TEXT PARAMS
				
				
				var panel = gl.button.transform.parent;
				// Row offset grows by interval plus panel height per row: with btnIntervals.y 30
				// and panelH 60, row 2 sits at -(30*2 + 60*2) = -180.
				initialY = -(btnIntervals.y * panelIndex + panelH * panelIndex);
				RectTransform pr = (RectTransform)panel;
				pr.anchoredPosition = new Vector2(0, initialY);
				
								
				//CHANGE IMAGE FRAME
				var iF = gl.button.transform.FindChild("Image");
				RectTransform rt = (RectTransform)gl.button.transform;
				rt.sizeDelta = buttonsSize;
				
				if (iF != null)
				{
					Image iFimg = iF.GetComponent<Image>();
					RectTransform irt = (RectTransform)iFimg.transform;
					// The frame is frameWidth larger than the button on both axes, e.g. 40x40
					// buttons with width 5 get a 45x45 frame.
					irt.sizeDelta = new Vector2(buttonsSize.x + frameWidth , buttonsSize.y + frameWidth);
				}
				//CHANGE IMAGE FRAME
				
				
				//CHANGE BTN PARAMS				
				prevPos = btnIntervals.x * (index+1) + buttonsSize.x * index;
				
				index++;
				// x uses the index before the increment: with interval 30 and size 40, a row's
				// first button sits at 30 and its second at 30*2 + 40 = 110; y keeps its existing
				// value.
				rt.anchoredPosition = new Vector2(prevPos, rt.anchoredPosition.y);
				ChangeSideIcon(gl);
				//CHANGE BTN PARAMS
				
				
				// A new row starts only when a button is left for it, so a full last row adds no
				// empty row to the panel's height.
				if (index % buttonsInPanel == 0 && openI < g_levels.Count - 1)
				{
					index = 0;
					panelIndex++;
				}
				// openI counts every button so far across all rows, driving both interactability
				// and the last-button check.
				openI++;
			}
			
			RectTransform mp = (RectTransform)mainPanel.transform;
			// Width comes from the last button placed and height from panelIndex+1 rows; e.g. 7
			// levels, 5 per row, defaults: last x is 100, width 100+40+30 = 170, height 30*2 + 60
			// = 120.
			mp.sizeDelta = new Vector2(prevPos + buttonsSize.x + btnIntervals.x, btnIntervals.y*(panelIndex+1) + panelH*panelIndex);
		}

		public void Init()
		{
			// Opened stages plus one become clickable, e.g. 2 opened stages enable the first 3
			// buttons.
			ChangeBtnsSize ((SavesManager.GetOpenStages () + 1));
		}

		void OnEnable()
		{
			// Runs on every enable so stages opened since the last visit become clickable when the
			// menu is shown again.
			Init ();
		}

		// Use this for initialization
		void Start () 
		{
	

		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
