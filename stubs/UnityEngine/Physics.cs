// Stand-in for the UnityEngine engine (not the real engine): plain 2D physics. Bodies fall and
// move by their velocity, and are pushed out of colliders that have no body; bodies do not push
// each other. Every collider is its axis-aligned box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Step never applies this, so bodies do not turn; Unity rotates a body by its
        /// angularVelocity.
        /// </summary>
        public float angularVelocity;
        public float gravityScale = 1;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>();

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.eulerAngles = new Vector3(0, 0, value); }
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collision2D { }

    public abstract class Collider2D : Component
    {
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>The collider's box in world space.</summary>
        internal abstract Rect Box();

        protected Rect WorldBox(Vector2 min, Vector2 max)
        {
            // The object's rotation is ignored here, while Unity turns the collider's shape with
            // the object.
            Vector3 origin = transform.position, scale = transform.lossyScale;
            float x0 = origin.x + min.x * scale.x, x1 = origin.x + max.x * scale.x;
            float y0 = origin.y + min.y * scale.y, y1 = origin.y + max.y * scale.y;
            return new Rect(System.Math.Min(x0, x1), System.Math.Min(y0, y1), System.Math.Abs(x1 - x0), System.Math.Abs(y1 - y0));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override Rect Box() { return WorldBox(offset - size / 2, offset + size / 2); }
    }

    /// <summary>Collides as the box that bounds its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };

        internal override Rect Box()
        {
            return WorldBox(new Vector2(points.Min(p => p.x), points.Min(p => p.y)), new Vector2(points.Max(p => p.x), points.Max(p => p.y)));
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>A collider on a layer in the mask whose box overlaps the area between the two corners, else null.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Rect area = new Rect(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y), Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y));
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Box().Overlaps(area))
                    return collider;
            return null;
        }

        internal static void Step(float deltaTime)
        {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            Collider2D[] fixedColliders = colliders.Where(c => !HasBody(c.transform)).ToArray();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.doomed || body.gameObject.doomed)
                    continue;
                body.velocity += gravity * body.gravityScale * deltaTime;
                body.position += body.velocity * deltaTime;
                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null)
                    continue;
                HashSet<Collider2D> touching = new HashSet<Collider2D>();
                foreach (Collider2D other in fixedColliders)
                {
                    Rect a = own.Box(), b = other.Box();
                    if (!a.Overlaps(b))
                        continue;
                    touching.Add(other);
                    PushOut(body, own, a, b);
                    if (!body.touching.Contains(other))
                        Engine.SendTo(body.gameObject, "OnCollisionEnter2D", new Collision2D());
                }
                body.touching = touching;
            }
        }

        static bool HasBody(Transform transform)
        {
            for (; transform != null; transform = transform.parent)
                if (transform.GetComponent<Rigidbody2D>() != null)
                    return true;
            return false;
        }

        /// <summary>Out along the shallower axis; that velocity part stops, or bounces back by the material's bounciness.</summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Rect a, Rect b)
        {
            float dx = a.center.x < b.center.x ? b.xMin - a.xMax : b.xMax - a.xMin;
            float dy = a.center.y < b.center.y ? b.yMin - a.yMax : b.yMax - a.yMin;
            float bounciness = own.sharedMaterial != null ? own.sharedMaterial.bounciness : 0;
            Vector2 velocity = body.velocity;
            if (Mathf.Abs(dx) < Mathf.Abs(dy))
            {
                body.position += new Vector2(dx, 0);
                if (velocity.x * dx < 0)
                    velocity.x *= -bounciness;
            }
            else
            {
                body.position += new Vector2(0, dy);
                if (velocity.y * dy < 0)
                    velocity.y *= -bounciness;
            }
            body.velocity = velocity;
        }
    }
}
