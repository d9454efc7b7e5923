/*
 * PopupMsg stores a message and an end time. The chosen update callback keeps placing the shared
 * HUD message above this object until that time, then hides it and clears the message.
 */
using UnityEngine;

namespace RenleTra
{
	public class HeroPopup : MonoBehaviour
	{

		/// <summary>
		/// Chooses which Unity callback, Update, FixedUpdate or LateUpdate, runs update_body.
		/// </summary>
		public enum UpdateType { UPDATE, FIXED_UPDATE, LATE_UPDATE }


		public UpdateType updateType = UpdateType.UPDATE;

		

		private float _h = 0;

		private string _msg;

		private float _timer = 0;

	    private HUD _hud;

		public void PopupMsg(string msg, float delay)
		{
			_h = Singleton<GameSettings>.Instance.GlobalParams.heroPopupHeight;

			_msg = msg;
	        _hud = GameManager.instance.hud;
			// The timer is an absolute end time: with Time.time 10 and delay 2, the message shows
			// until 12.
			_timer = Time.time + delay;
		}



		private void ShowMsg()
		{
	        _hud.SetMsgText(_msg);

			Vector3 pos = transform.position + Vector3.up * _h;

	        _hud.SetMsgPos(Camera.main.WorldToScreenPoint(pos));

	        _hud.ShowMsg(true);
		}


		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void update_body ()
		{
			// A null message means idle, and _hud is set only by PopupMsg, so nothing runs before
			// the first call.
			if (_msg == null)
				return;

			if (Time.time < _timer)
			{
				ShowMsg();
			}
			else
			{
	            _hud.ShowMsg(false);
				_msg = null;
			}
		}

		void Update()
		{
			if (updateType == UpdateType.UPDATE)
			{
				update_body();
			}
		}

		void FixedUpdate()
		{
			if (updateType == UpdateType.FIXED_UPDATE)
			{
				update_body();
			}
		}

		void LateUpdate()
		{
			if (updateType == UpdateType.LATE_UPDATE)
			{
				update_body();
			}
		}

	}
}
