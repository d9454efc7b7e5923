using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// Settings asset for the cameras; its values are edited in the inspector.
	/// </summary>
	public class CameraData : ScriptableObject
	{
		[Header("MainCamera")]
		public Color background; 
		public float size;
		public float m_faceLead = 0;
		public BoxCollider2D bounds;
		public bool m_clampEnabled;

		[Header("APCamera")]
		public float		m_marginX = 1.0f;		// Distance in the x axis the player can move before the camera follows.
		public float		m_marginY = 2.0f;		// Distance in the y axis the player can move before the camera follows.
		public Vector2		m_offset = Vector2.zero;// Camera offset from the player.		
		public float		m_faceLeadPower = 5; 	// Applies to APCamera
		/// <summary>
		/// The default curve rises from 15 at time 0 to 50 at time 15.
		/// </summary>
		public AnimationCurve m_speed = new AnimationCurve(new Keyframe(0, 15), new Keyframe(15, 50));	// Applies to APCamera
	}
}
