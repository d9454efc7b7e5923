using UnityEngine;

namespace RenleTra
{
    /// <summary>
    /// Turn To Target
    /// Turn to target point.
    /// Target from dynamic or static position.
    /// </summary>
    public class TurnToTarget : MonoBehaviour
    {
		//========================================
		// PUBLIC 
		//========================================
        public Transform target;
		/// <summary>
		/// This value is passed unchanged to SlerpLookAt2D every frame.
		/// </summary>
		public float		rotateDamping = 30.0f;
        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        void Update()
        {
            // With no target, the object keeps its current rotation.
            if (target != null)
            {
                CommonFuncs.SlerpLookAt2D(gameObject,  target.position, rotateDamping);
            }
        }
    }
}
