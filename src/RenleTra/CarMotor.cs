/*
 * Drives a top-down 2D body from WASD on each physics step. The key directions are summed,
 * normalized and scaled by speed into the body's velocity. The body then turns to face its
 * velocity, and angle is set to point from the body toward the mouse cursor.
 */
using System;
using UnityEngine;

namespace RenleTra
{
	public class CarMotor : Motor
	{
		public CarMotor ()
		{
			
		}
		public override void FixedUpdateRun()
		{
			base.FixedUpdateRun();
			var moveVector = new Vector3 ();
			if (Input.GetKey(KeyCode.W))
			{
				activeEngine = true;
				moveVector += new Vector3 (0, 1);
				activeEngine = true;
			}
			else if (Input.GetKey (KeyCode.S))
			{
				activeEngine = true;
				moveVector += new Vector3 (0, -1);
				activeEngine = true;
			}
			if (Input.GetKey(KeyCode.A))
			{
				activeEngine = true;
				moveVector += new Vector3 (-1, 0);
			}
			else if (Input.GetKey (KeyCode.D))
			{
				activeEngine = true;
				moveVector += new Vector3 (1, 0);
			}
			// With no key held, the velocity is left untouched; normalizing means a diagonal such
			// as (1,1) moves at the same speed as a single key.
			if (moveVector.magnitude > 0.001) 
			{
				moveVector = Vector3.Normalize(moveVector);
				moveVector *=  speed;
				controllerObj.rigidbody2D.velocity = moveVector;
			}
			// Atan2(x, -y) measures the heading from straight down; for example, moving right
			// gives atan2(1, 0) = 90 degrees.
			float angleMove = (Mathf.Atan2 (controllerObj.rigidbody2D.velocity.x, controllerObj.rigidbody2D.velocity.y*-1)) * Mathf.Rad2Deg;
			// At rest the velocity gives no direction, so the last heading stays.
			if (controllerObj.rigidbody2D.velocity != Vector2.zero)
				controllerObj.rotation = Quaternion.Euler(new Vector3(0,0,angleMove));
			Vector3 lookDir = Input.mousePosition;
			Vector3 controllerPos = Camera.main.WorldToScreenPoint (controllerObj.position);
			lookDir.x = lookDir.x - controllerPos.x;
			lookDir.y = lookDir.y - controllerPos.y;
			// Screen-space angle from the body to the cursor plus 90; for example, a cursor
			// directly right gives 90 and a cursor directly above gives 180.
			angle = (Mathf.Atan2 (lookDir.y, lookDir.x)) * Mathf.Rad2Deg + 90;
		}

	}
}
