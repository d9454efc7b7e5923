/*
 * Holds optional enter, exit and update callbacks; each method runs its callback and does nothing
 * when the callback is unset.
 */
using System;

namespace RenleTra{
	public class MiniState
	{
		public Action onEnterState;
		public Action onExitState;
		public Action onUpdateState;
		public MiniState ()
		{
		}

		public void EnterState(){
			if(onEnterState != null)
				onEnterState();
		}

		public void ExitState(){
			if(onExitState != null)
				onExitState();
		}

		public void UpdateState(){
			if(onUpdateState != null)
				onUpdateState();
		}
	}
}
