/*
 * Moves a top-down car each physics step from WASD input at a fixed speed and turns it to face its
 * velocity; Start places it at the global map spawn position.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
    public float speed;
    void FixedUpdate() {
        Vector3 vel = new Vector3();
        if (Input.GetKey(KeyCode.W)) {
            vel += new Vector3 { y = 1 };
        }
        else if (Input.GetKey(KeyCode.S)) {
            vel += new Vector3 { y = -1 };
        }    

        if (Input.GetKey(KeyCode.A)) {
            vel += new Vector3 { x =  -1 };
        }
        else if (Input.GetKey(KeyCode.D)){
            vel += new Vector3 { x = 1 };
        }
        // Velocity is written only while a key is held, so releasing the keys leaves the
        // rigidbody's velocity as it was; normalizing keeps diagonal movement at the same speed.
        if (vel.magnitude > 0.001) {
            vel = Vector3.Normalize(vel);
            vel *= speed;
            rigidbody2D.velocity = vel;
        }
        // Atan2(x, -y) gives 0° when moving down, 90° when moving right and 180° when moving up.
        float angle = Mathf.Atan2(rigidbody2D.velocity.x, rigidbody2D.velocity.y * -1) * Mathf.Rad2Deg;
        // At rest the velocity gives no direction, so the last heading stays.
        if (rigidbody2D.velocity != Vector2.zero)
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }
	// Use this for initialization
	void Start () {
        transform.position = GameSettings.Instance.GlobalMapSpawnPosition;
	}
}
