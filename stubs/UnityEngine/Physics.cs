// Stands in for Unity's physics queries: boxes answered from the colliders' state, no simulation, as shared/ENGINE.md sets out. It is not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;

        protected virtual Vector3 localSize => Vector3.zero;

        // World box from the position plus centre and size, scaled by localScale; rotation ignored
        public Bounds bounds
        {
            get
            {
                // Only the object's own localScale is applied, so a parent's scale is left out,
                // whereas Unity's bounds use the world scale.
                Vector3 s = transform.localScale;
                Vector3 size = localSize;
                return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 localSize => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 localSize => Vector3.one * (radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        protected override Vector3 localSize => new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public static class Physics
    {
        // Boxes that only touch do not overlap
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            // orientation is ignored and the box stays axis-aligned, unlike Unity, which rotates
            // it.
            Vector3 min = center - halfExtents, max = center + halfExtents;
            return Object.FindObjectsOfType<Collider>().Any(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(c.bounds, min, max));
        }

        static bool Overlaps(Bounds b, Vector3 min, Vector3 max)
        {
            return b.min.x < max.x && min.x < b.max.x && b.min.y < max.y && min.y < b.max.y && b.min.z < max.z && min.z < b.max.z;
        }
    }

    public class BoxCollider2D : Component
    {
        public bool enabled = true;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Only transform is filled; Unity's hit also carries point, normal and distance.
        /// </summary>
        public Transform transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        // The nearest enabled 2D collider that the ray meets; an origin inside one counts
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled))
            {
                Vector3 s = c.transform.localScale;
                Vector2 centre = (Vector2)c.transform.position + new Vector2(c.offset.x * s.x, c.offset.y * s.y);
                Vector2 half = new Vector2(c.size.x * s.x, c.size.y * s.y) * 0.5f;
                float enter = 0, exit = float.PositiveInfinity;
                if (Slab(origin.x, direction.x, centre.x - half.x, centre.x + half.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, centre.y - half.y, centre.y + half.y, ref enter, ref exit)
                    && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hit.transform = c.transform;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }
    }
}
