// Plain stand-in for Unity's 2D and 3D physics (UnityEngine): bodies move by their velocity, 2D ones
// under gravity; boxes are axis-aligned at their object's world position, sized by its scale; a pair
// that starts to touch gets its enter messages once; a dynamic 2D body is pushed out of solid boxes.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class BoxCollider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        /// <summary>
        /// The nearest 2D box along the ray within distance on a layer in layerMask, leaving out
        /// boxes that hold origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            foreach (var box in Boxes<BoxCollider2D>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                var (center, half) = Bounds(box);
                // Unlike Unity, where by default a ray that starts inside a collider reports that
                // collider, this stub skips every box that holds the origin.
                if (Math.Abs(origin.x - center.x) < half.x && Math.Abs(origin.y - center.y) < half.y)
                {
                    continue;
                }
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x / length, center.x, half.x, ref near, ref far) && Slab(origin.y, direction.y / length, center.y, half.y, ref near, ref far))
                {
                    hit.collider = box;
                    distance = near;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-6f)
            {
                return Math.Abs(origin - center) <= half;
            }
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>
        /// One fixed step: move the bodies, push dynamic 2D bodies out of solid boxes, then send
        /// the enter messages of the pairs that started to touch.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Boxes<Rigidbody2D>().Where(b => b.bodyType != RigidbodyType2D.Static))
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += gravity * body.gravityScale * deltaTime;
                }
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            // 3D bodies here move by their velocity alone, while Unity applies gravity to a
            // Rigidbody by default.
            foreach (var body in Boxes<Rigidbody>())
            {
                body.transform.position += body.velocity * deltaTime;
            }
            var boxes2D = Boxes<BoxCollider2D>();
            foreach (var box in boxes2D.Where(b => !b.isTrigger && b.GetComponent<Rigidbody2D>() is Rigidbody2D body && body.bodyType == RigidbodyType2D.Dynamic))
            {
                foreach (var wall in boxes2D.Where(b => !b.isTrigger && b.gameObject != box.gameObject))
                {
                    PushOut(box, wall);
                }
            }
            var now = new HashSet<(Component, Component)>();
            var entered = Touching(boxes2D, b => b.GetComponent<Rigidbody2D>(), now).Concat(Touching(Boxes<BoxCollider>(), b => b.GetComponent<Rigidbody>(), now)).ToList();
            touching = now;
            // Only enter messages are sent. Unity also sends stay and exit messages, which this
            // stub never does.
            foreach (var (a, b) in entered)
            {
                bool trigger = a is Collider2D a2D ? a2D.isTrigger || ((Collider2D)b).isTrigger : ((BoxCollider)a).isTrigger || ((BoxCollider)b).isTrigger;
                string message = (trigger ? "OnTriggerEnter" : "OnCollisionEnter") + (a is Collider2D ? "2D" : "");
                Engine.Notify(a.gameObject, message, trigger ? b : new Collision2D { gameObject = b.gameObject });
                Engine.Notify(b.gameObject, message, trigger ? a : new Collision2D { gameObject = a.gameObject });
            }
        }

        static void PushOut(BoxCollider2D box, BoxCollider2D wall)
        {
            var (center, half) = Bounds(box);
            var (wallCenter, wallHalf) = Bounds(wall);
            float dx = center.x - wallCenter.x, dy = center.y - wallCenter.y;
            float overlapX = half.x + wallHalf.x - Math.Abs(dx), overlapY = half.y + wallHalf.y - Math.Abs(dy);
            if (overlapX <= 0 || overlapY <= 0)
            {
                return;
            }
            var body = box.GetComponent<Rigidbody2D>();
            if (overlapX < overlapY)
            {
                box.transform.position += new Vector3(dx < 0 ? -overlapX : overlapX, 0);
                body.velocity.x = 0;
            }
            else
            {
                box.transform.position += new Vector3(0, dy < 0 ? -overlapY : overlapY);
                body.velocity.y = 0;
            }
        }

        /// <summary>
        /// Adds each touching pair with a body to now, and yields the ones that were not touching
        /// before.
        /// </summary>
        static IEnumerable<(Component, Component)> Touching<T>(List<T> boxes, Func<T, Component> body, HashSet<(Component, Component)> now) where T : Component
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    var (centerA, halfA) = Bounds(a);
                    var (centerB, halfB) = Bounds(b);
                    if (a.gameObject != b.gameObject && (body(a) || body(b))
                        && Math.Abs(centerA.x - centerB.x) <= halfA.x + halfB.x + 0.001f && Math.Abs(centerA.y - centerB.y) <= halfA.y + halfB.y + 0.001f
                        && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        yield return (a, b);
                    }
                }
            }
        }

        static List<T> Boxes<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static (Vector2 center, Vector2 half) Bounds(Component box)
        {
            Vector2 size = box is BoxCollider2D box2D ? box2D.size : ((BoxCollider)box).size;
            var scale = box.transform.localScale;
            // Boxes here ignore rotation and have no offset, while in Unity a box collider turns
            // with its object and can be offset from it.
            return (box.transform.position, new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2));
        }
    }
}
