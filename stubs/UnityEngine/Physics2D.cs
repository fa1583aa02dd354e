// A stand-in for the Unity engine's API: 2D bodies, colliders, line casts and bounces off walls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { FreezePosition = 3 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Degrees a second about z.
        /// </summary>
        public float angularVelocity;
        public float gravityScale = 1;
        public RigidbodyConstraints2D constraints;
    }

    /// <summary>
    /// A collider's shape, scaled and turned with its object.
    /// </summary>
    public abstract class Collider2D : Component
    {
        internal Vector2 centre { get { return transform.position; } }
        internal Vector2 right { get { return transform.rotation * new Vector3(1, 0, 0); } }
        internal Vector2 up { get { return transform.rotation * new Vector3(0, 1, 0); } }

        /// <summary>
        /// Half the shape's width along the unit axis.
        /// </summary>
        internal abstract float Extent(Vector2 axis);

        /// <summary>
        /// The part of the line from + t along, with t from enter to exit, that lies in the shape.
        /// </summary>
        internal abstract bool Crosses(Vector2 from, Vector2 along, out float enter, out float exit);

        internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float worldRadius
        {
            get { Vector3 scale = transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y)); }
        }

        internal override float Extent(Vector2 axis) { return worldRadius; }

        internal override bool Crosses(Vector2 from, Vector2 along, out float enter, out float exit)
        {
            Vector2 offset = from - centre;
            float a = Dot(along, along), b = Dot(offset, along), c = Dot(offset, offset) - worldRadius * worldRadius;
            float discriminant = b * b - a * c;
            float root = (float)System.Math.Sqrt(System.Math.Max(discriminant, 0));
            enter = (-b - root) / a;
            exit = (-b + root) / a;
            return discriminant >= 0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        Vector2 half
        {
            get { Vector3 scale = transform.lossyScale; return new Vector2(size.x * System.Math.Abs(scale.x), size.y * System.Math.Abs(scale.y)) / 2; }
        }

        internal override float Extent(Vector2 axis)
        {
            return half.x * System.Math.Abs(Dot(right, axis)) + half.y * System.Math.Abs(Dot(up, axis));
        }

        internal override bool Crosses(Vector2 from, Vector2 along, out float enter, out float exit)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            Vector2 offset = from - centre;
            foreach (var (axis, extent) in new[] { (right, half.x), (up, half.y) })
            {
                float start = Dot(offset, axis), speed = Dot(along, axis);
                if (speed == 0)
                {
                    if (System.Math.Abs(start) > extent) return false;
                    continue;
                }
                float t1 = (-extent - start) / speed, t2 = (extent - start) / speed;
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            return enter <= exit;
        }

        /// <summary>
        /// Separating axes: the box's own, the other box's, or for a circle the way to its centre.
        /// The normal is the axis of least overlap, pointing from this box to the other shape.
        /// </summary>
        internal bool Touches(Collider2D other, out Vector2 normal)
        {
            Vector2 offset = other.centre - centre;
            List<Vector2> axes = new List<Vector2> { right, up };
            if (other is BoxCollider2D) axes.AddRange(new[] { other.right, other.up });
            else
            {
                Vector2 inside = right * Mathf.Clamp(Dot(offset, right), -half.x, half.x) + up * Mathf.Clamp(Dot(offset, up), -half.y, half.y);
                if ((offset - inside).magnitude > 0) axes.Add((offset - inside).normalized);
            }
            normal = new Vector2(0, 0);
            float least = float.PositiveInfinity;
            foreach (Vector2 axis in axes)
            {
                float along = Dot(offset, axis);
                float overlap = Extent(axis) + other.Extent(axis) - System.Math.Abs(along);
                if (overlap <= 0) return false;
                if (overlap < least)
                {
                    least = overlap;
                    normal = along < 0 ? -axis : axis;
                }
            }
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform;
        public Vector2 point;
    }

    public class Collision2D
    {
        /// <summary>
        /// The other object.
        /// </summary>
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, BoxCollider2D)> contacts = new HashSet<(Collider2D, BoxCollider2D)>();

        /// <summary>
        /// Every collider on a layer in the mask that the segment enters, at the point where it
        /// enters (the start, for one it starts in), nearest first.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            List<(float, RaycastHit2D)> hits = new List<(float, RaycastHit2D)>();
            foreach (Collider2D collider in Found<Collider2D>(Host.Live(true)).Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
                if (collider.Crosses(start, end - start, out float enter, out float exit) && exit >= 0 && enter <= 1)
                {
                    enter = System.Math.Max(enter, 0);
                    hits.Add((enter, new RaycastHit2D { transform = collider.transform, point = start + (end - start) * enter }));
                }
            return hits.OrderBy(hit => hit.Item1).Select(hit => hit.Item2).ToArray();
        }

        static List<T> Found<T>(List<GameObject> objects)
        {
            return objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
        }

        /// <summary>
        /// Moves, turns and drops every body, then bounces those that touch a collider without a
        /// body and head into it; when the touch begins, the scripts of both are told.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            List<GameObject> live = Host.Live(true);
            List<BoxCollider2D> walls = Found<BoxCollider2D>(live).Where(c => c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Found<Rigidbody2D>(live))
            {
                Transform transform = body.transform;
                if (body.constraints != RigidbodyConstraints2D.FreezePosition)
                {
                    body.velocity += new Vector2(0, -9.81f) * body.gravityScale * deltaTime;
                    transform.position += (Vector3)(body.velocity * deltaTime);
                }
                transform.rotation = Quaternion.Euler(0, 0, body.angularVelocity * deltaTime) * transform.rotation;
                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null) continue;
                foreach (BoxCollider2D wall in walls)
                {
                    if (!wall.Touches(own, out Vector2 normal))
                    {
                        contacts.Remove((own, wall));
                        continue;
                    }
                    float into = Collider2D.Dot(body.velocity, normal);
                    if (into < 0) body.velocity -= normal * (2 * into);
                    if (!contacts.Add((own, wall))) continue;
                    Tell(body.gameObject, wall.gameObject);
                    Tell(wall.gameObject, body.gameObject);
                }
            }
        }

        static void Tell(GameObject gameObject, GameObject other)
        {
            foreach (Component component in gameObject.components.ToList())
                Host.Send(component, "OnCollisionEnter2D", new Collision2D { gameObject = other });
        }
    }
}
