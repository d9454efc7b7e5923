using UnityEngine;
using System.Collections;

namespace RenleTra
{
	/// <summary>
	/// One state of a BaseFSM: a child object that is active only while it is the current state.
	/// </summary>
	public class GameState : MonoBehaviour
	{
		[HideInInspector]
		public BaseFSM fsm;

		public virtual void StateEnter() {}

		public virtual void StateExit() {}

		/// <summary>
		/// Hands control back to the FSM: nextStateName names the next state, empty means the one
		/// after this.
		/// </summary>
		public void StateFinish(int code, string nextStateName)
		{
			fsm.StateFinished(this, code, nextStateName);
		}

		protected IEnumerator WaitGameManager()
		{
			while (GameManager.instance == null || !GameManager.instance.Inited)
				yield return null;
		}
	}
}
