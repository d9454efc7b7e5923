/*
 * Runs an enemy's behaviour as a coroutine state machine. FSM polls once per frame, and whenever
 * exitState is set it copies next_state into cur_state and runs EnterFSM. EnterFSM dispatches to
 * that state's coroutine, which sets exitState when it is done. States whose case has no body
 * return at once and leave exitState false, so FSM does not enter another state.
 */
using UnityEngine;
using System.Collections;

namespace RenleTra
{
		public class EnemyAI : Pathfinding2D
		{
				enum EnemyStates
				{
						IDLE,
						AFTER_SPAWN,
						SEARCH,
						AFTER_SEARCH,
						MOVE_AT_PATH,
						MOVE_TO_POINT
				}

				EnemyStates cur_state;
				EnemyStates next_state;

				//состояние, в котором инициализируем состояниме, и в котором выходим из него
				bool enterState;
				bool exitState;

				/// <summary>
				/// Seconds Search waits before moving on to AFTER_SEARCH.
				/// </summary>
				public float searchInterval = 1f;

				IEnumerator EnterFSM () {

						// When enterState is already set, this returns at once, so a second call
						// while a state runs does nothing.
						if(enterState)
								yield break;

			
						enterState = true;
						exitState  = false;
			
						switch ( cur_state )
						{
						case EnemyStates.IDLE:
								yield return StartCoroutine(Idle());
								break;

						case EnemyStates.AFTER_SPAWN:
								yield return AfterSpawn();
								break;
				
						case EnemyStates.SEARCH:
								break;

						case EnemyStates.AFTER_SEARCH:
								break;

						case EnemyStates.MOVE_AT_PATH:
								break;

						case EnemyStates.MOVE_TO_POINT:
								break;
						}
						// Cleared only after the state coroutine finishes, so the guard above lets
						// a new state start only between states.
						enterState = false;
				}

				IEnumerator Idle()
				{
						yield return 0;
						exitState = true;
				}

				IEnumerator AfterSpawn()
				{
						yield return 0;
						exitState = true;
				}

				IEnumerator Search()
				{
						yield return new WaitForSeconds (searchInterval);
						next_state = EnemyStates.AFTER_SEARCH;
						exitState = true;
				}

				IEnumerator AfterSearch()
				{
						yield return 0;
						exitState = true;
				}

				IEnumerator MoveAtPath()
				{
						yield return 0;
						exitState = true;
				}

				IEnumerator MoveToPoint()
				{
						yield return 0;
						exitState = true;
				}

				IEnumerator FSM () {
			
						// Each enable enters next_state afresh.
						enterState = false;
						exitState = true;
						while (true)
						{
								if(exitState)
								{
										// If next_state is unchanged, a state that exits enters
										// itself again.
										cur_state = next_state;

										//устанавливаем состояние
										yield return StartCoroutine(EnterFSM());
								}

								// A one-frame pause, so exitState is checked once per frame.
								yield return null;
						}
			

				}

				void OnEnable()
				{
						StartCoroutine(FSM());
				}
		
				void OnDisable()
				{
						// Stopping in the middle of a state leaves enterState set; FSM clears it
						// on the next enable.
						StopAllCoroutines();
				}
		}
}
