using UnityEngine;

namespace CommonTests {
	public class TestPlayer : MonoBehaviour {
	    
		public float speed;
	    
	    void FixedUpdate () {
	        Vector3 mouse2World = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	        // Forward stays along z and the up hint points at the cursor, so the hero's up axis
	        // turns toward the cursor; only the z angle is kept below.
	        Quaternion rotation = Quaternion.LookRotation(Vector3.forward, mouse2World - transform.position);
	        transform.rotation = rotation;
	        transform.eulerAngles = new Vector3(0 ,0, transform.eulerAngles.z);
	 
	        // Spin is cleared every physics step so collisions never fight the rotation set by
	        // hand.
	        rigidbody2D.angularVelocity = 0;

	        float v = Input.GetAxis("Vertical");
	        rigidbody2D.AddForce(gameObject.transform.up * speed * v);
	    }

	    void Enemy (Transform player, float spd) {
	        // Atan2 measures from +x, and the 90 degree shift maps that onto the up axis, so a
	        // target straight above gives 0.
	        float Angle = Mathf.Atan2(
	            player.transform.position.y - transform.position.y,
	            player.transform.position.x - transform.position.x
	            ) * Mathf.Rad2Deg - 90f;
	        transform.eulerAngles = new Vector3(0,0, Angle);
	        rigidbody2D.AddForce(gameObject.transform.up * spd);
	    }
	}
}
