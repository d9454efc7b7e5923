/*
 * Moves the on-foot hero with WASD at a fixed speed and turns it to face the mouse cursor on each
 * physics step.
 */
using UnityEngine;

namespace RenleTra
{
public class HeroMotor : Motor
{

	public override void FixedUpdateRun()
	{
		base.FixedUpdateRun();
		
		//Custom made Character controller
		Vector3 move = new Vector3();
		// W wins over S and A wins over D when both are held.
		if( Input.GetKey(KeyCode.W) )
		{
            move += new Vector3(0, 1, 0);
        }
        else 
            if ( Input.GetKey(KeyCode.S) )
		{
            move += new Vector3 (0, -1, 0);
		}
		if( Input.GetKey(KeyCode.A) )
		{
            move += new Vector3(-1,0,0);
        }
        else 
            if ( Input.GetKey(KeyCode.D) )
		{
            move += new Vector3(1,0,0);
		}
		// Normalising keeps diagonals at the same speed. Velocity is only set while a key is held;
		// otherwise the body keeps its current velocity.
		if(move.magnitude > 0.001)
		{
			move = Vector3.Normalize(move)*speed;	
			controllerObj.rigidbody2D.velocity = move;
        }

		//Aim at the mouse cursor
		Vector3 mousePos = Input.mousePosition;
		Vector3 objectPos = Camera.main.WorldToScreenPoint(controllerObj.position);
		mousePos.x = mousePos.x - objectPos.x;
		mousePos.y = mousePos.y - objectPos.y;
		// The 90 degree offset turns the object's up axis toward the cursor; Hero_Controller
		// subtracts it again when firing.
		angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg + 90f;
		controllerObj.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}
}
}
