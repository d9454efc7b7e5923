// Stand-in for the APCamera 2D follow camera (not available here): only the members the game
// calls. Field types follow RenleTra/CameraData.cs, which saves and restores them.
using UnityEngine;

namespace RenleTra
{
    public class APCamera : MonoBehaviour
    {
        public Transform player;
        public float m_marginX = 1f;        // How far the target may be off in x before the camera follows.
        public float m_marginY = 1f;        // Likewise in y.
        public Vector2 m_offset;            // Added to the player's position.
        public float m_faceLead;            // 0: no lead; 1: lead m_faceLeadPower units along the player's up.
        public float m_faceLeadPower;
        public BoxCollider2D bounds;        // The area the camera position is kept in when m_clampEnabled.
        public AnimationCurve m_speed = new AnimationCurve(new Keyframe(0f, 3f));   // Speed in units per second by distance to the target.
        public bool m_clampEnabled;

        bool following = true;

        public void CameraStop()
        {
            following = false;
        }

        public void CameraStart()
        {
            following = true;
        }

        void LateUpdate()
        {
            if (!following || player == null) return;
            Vector3 pos = transform.position;
            Vector2 target = (Vector2)player.position + m_offset;
            if (m_faceLead != 0f) target += (Vector2)player.up * (m_faceLeadPower * m_faceLead);

            float dx = target.x - pos.x, dy = target.y - pos.y;
            float speed = m_speed != null ? m_speed.Evaluate(Mathf.Sqrt(dx * dx + dy * dy)) : 0f;
            float step = speed * Time.deltaTime;
            if (Mathf.Abs(dx) > m_marginX) pos.x = Mathf.MoveTowards(pos.x, target.x, step);
            if (Mathf.Abs(dy) > m_marginY) pos.y = Mathf.MoveTowards(pos.y, target.y, step);

            if (m_clampEnabled && bounds != null)
            {
                Bounds b = bounds.bounds;
                pos.x = Mathf.Clamp(pos.x, b.min.x, b.max.x);
                pos.y = Mathf.Clamp(pos.y, b.min.y, b.max.y);
            }
            transform.position = pos;
        }
    }
}
