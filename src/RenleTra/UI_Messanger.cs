/*
 * Drives one message panel, the MsgPanel child of this object with a Text child. Callers set, move
 * and show the hover text, and timed popups show it for a delay. The plain popups and the coloured
 * popup all share this one panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace RenleTra
{
	public class UI_Messanger : MonoBehaviour {
		public Transform msgPanelPrefab;
		Transform msgPanel;  // use to display message
		Text msgText;
		GameObject canvas ;
		bool _colorMsgActive;
		int _popups;  // the latest PopupMsg, which alone hides the shared panel
		
		Transform FindPanel(string pname)
		{
			Transform tr = canvas.transform.Find(pname);
			if (tr == null)
			{
				Debug.LogError( pname + "is not founded");
			}
			return tr;
		}
		// Use this for initialization
		void Start () {
			canvas = this.gameObject;
			if (msgPanel == null)
			{
				msgPanel = FindPanel("MsgPanel");
			}
			
			msgText = msgPanel.FindChild("Text").GetComponent<Text>();
			if (msgText == null)
			{
				Debug.LogError("MsgText is not founded");
			}
		}
		public IEnumerator PopupColorMsg(string msg, float delay, Color backColor)
		{
			// Only one coloured popup runs at a time; a request made while one is showing returns
			// at once.
			if (_colorMsgActive)
			{
				yield break;
			}
			_colorMsgActive = true;
			if (msgPanel == null) {
				yield break;
			}
			RectTransform rt = (RectTransform)msgPanel.transform;
			float saveWidth = rt.rect.width;
			// Widens the panel to 350 for the message; the saved width and colour are restored
			// after the delay.
			rt.sizeDelta = new Vector2(350,rt.rect.height);
			Image img = msgPanel.GetComponent<Image>();
			Color saveColor = img.color;
			img.color = backColor;

			msgPanel.gameObject.SetActive(true);
			if (msgText != null) {
				msgText.text = msg;
			}

			yield return new WaitForSeconds (delay);
			if (msgPanel != null) {
				msgPanel.gameObject.SetActive (false);
				img.color = saveColor;
				rt.sizeDelta = new Vector2(saveWidth,rt.rect.height);
			}
			_colorMsgActive = false;
		}
		public void SetMsgText(string msg)
		{
			if (msgPanel == null) {
				return;
			}
			if (msgText != null) {
				msgText.text = msg;
			}
		}
		public void SetMsgPos(Vector3 pos)
		{
			if (msgPanel == null) {
				return;
			}
			msgPanel.transform.position = pos;
		}
		       
		public void ShowMsg(bool show)
		{
			CommonFuncs.ShowObject(msgPanel.gameObject, show);
		}
		public IEnumerator PopupMsg(string msg, float delay)
		{
			SetMsgText(msg);
			int popup = ++_popups;
			msgPanel.gameObject.SetActive(true);
			yield return new WaitForSeconds(delay);
			// Hides the panel only if no later popup has started: popups at t=0 and t=1, both
			// lasting 3 s, leave the panel up at t=3 and hide it at t=4.
			if (popup == _popups)
				msgPanel.gameObject.SetActive(false);
		}
		public IEnumerator PopupMsg(Vector3 pos, string msg, float delay)
		{
			SetMsgText(msg);
			// pos is a world point, and the panel is placed at its screen position as seen by the
			// main camera.
			msgPanel.gameObject.transform.position = Camera.main.WorldToScreenPoint(pos);
			int popup = ++_popups;
			msgPanel.gameObject.SetActive(true);
			yield return new WaitForSeconds(delay);
			if (popup == _popups)
				msgPanel.gameObject.SetActive(false);
		}
	}
}
