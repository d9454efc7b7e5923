using UnityEngine;
using System.Collections.Generic;

namespace RenleTra
{
	/// <summary>
	/// Runs its GameState children one at a time, in their order; a finished state hands over in
	/// the next Update, so a state may finish inside its own StateEnter.
	/// </summary>
	public class BaseFSM : MonoBehaviour
	{
		protected List<GameState> states = new List<GameState>();
		protected GameState current;
		private GameState next;
		private bool finished;

		public virtual void Init() {}

		void Start()
		{
			foreach (Transform child in transform)
			{
				GameState state = child.GetComponent<GameState>();
				if (state == null)
					continue;
				state.fsm = this;
				state.gameObject.SetActive(false);
				states.Add(state);
			}
			Init();
			Enter(states.Count > 0 ? states[0] : null);
		}

		public virtual void Update()
		{
			if (!finished)
				return;
			finished = false;
			current.StateExit();
			current.gameObject.SetActive(false);
			Enter(next);
		}

		void Enter(GameState state)
		{
			current = state;
			if (state == null)
				return;
			Debug.Log(name + " enters " + state.name);
			state.gameObject.SetActive(true);
			state.StateEnter();
		}

		public void StateFinished(GameState state, int code, string nextStateName)
		{
			if (state != current)
				return;
			int index = states.IndexOf(state);
			next = string.IsNullOrEmpty(nextStateName)
				? (index + 1 < states.Count ? states[index + 1] : null)
				: states.Find(s => s.name == nextStateName || s.GetType().Name == nextStateName);
			finished = true;
		}
	}
}
