// Stand-in for UnityEngine's 2D physics that src uses: Physics2D.Raycast with a zero direction is a working point query
// over the active, enabled colliders (BoxCollider2D: its transform's world position + offset, size × lossyScale);
// Rigidbody2D is a plain stand-in (values stored, no simulation).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>Whether the collider's shape holds the world point. A bare Collider2D has no shape.</summary>
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    /// <summary>Not named by src: the collider shape that the host's prefabs carry, so that taps can hit them.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = (Vector2)transform.position + Vector2.Scale(offset, scale);
            float halfW = System.Math.Abs(size.x * scale.x) / 2f, halfH = System.Math.Abs(size.y * scale.y) / 2f;
            return System.Math.Abs(point.x - center.x) <= halfW && System.Math.Abs(point.y - center.y) <= halfH;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        /// <summary>Only the point query that src makes (direction Vector2.zero): the active, enabled collider whose
        /// shape holds origin; where several do, the one nearest the camera (smallest world z).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.isActiveAndEnabled && c.OverlapPoint(origin) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return new RaycastHit2D { collider = best };
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float angularVelocity { get; set; }
        // No physics step runs here: the torque goes straight into the angular velocity (unit inertia, one step).
        public void AddTorque(float torque) { angularVelocity += torque; }
    }
}
