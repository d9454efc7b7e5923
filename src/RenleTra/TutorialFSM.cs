/*
 * Tutorial state machine whose Awake and Init only log, with Update handing off to the base
 * machine.
 */
using UnityEngine;

namespace RenleTra 
{
	public class TutorialFSM : BaseFSM 
	{	
		public GameObject bank_arrow;

		void Awake() 
		{
			Debug.Log("TutorialFSM Awake");
		}

		public override void Init()
		{
			Debug.Log("TutorialFSM Init");
		}

		public override void Update ()
		{
			base.Update ();
		}

	}

}
