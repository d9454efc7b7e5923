using UnityEngine;

/// <summary>
/// Oscillates the local position around where it was on enable, with a period of 2π/speed seconds.
/// </summary>
[AddComponentMenu("Small Actions/AxisVariation")]
public class AxisVariation : MonoBehaviour {
	public Vector3 amplitude;  // Scale factor for bounce motion.
	public float speed;                        // Speed to force bounce timing.
	
	private Vector3 startPosition;               // Initial position.
	/// <summary>
	/// Starts at π/speed, so sin starts at 0 and the first swing heads toward -amplitude.
	/// </summary>
	private float runningTime;                 // Clock to force bounce timing.
	
	// Initialization.
	public void OnEnable() {
		
		// Initialize the clock.
		runningTime = Mathf.PI / speed;
		
		// Store initial position.
		startPosition = transform.localPosition;
	}
	
	// Transform updates.
	void LateUpdate() {
		// Bounce the ball!
		transform.localPosition = startPosition + Mathf.Sin (runningTime * speed) * (amplitude);
		
		// Update the clock.
		runningTime += Time.deltaTime;
	}
}
