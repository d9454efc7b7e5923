using UnityEngine;

namespace RenleTra
{
	/// <summary>
	/// Marks an animated tree; GameSettings.DelRigidBodyTest strips their bodies.
	/// </summary>
	public class AnimTree : MonoBehaviour
	{
	}
}
