// Stand-in for the Unity engine: plain physics (box colliders, triggers, rigidbodies moved each fixed
// step, sphere overlap) and rendering components that keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(new Bounds(transform.TransformPoint(corner), Vector3.zero));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        internal float mass = 1;
        Vector3 force;
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            // Every mode other than Impulse is stored as a force here, whereas Unity makes
            // Acceleration ignore mass and applies VelocityChange at once.
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else force += f;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                // No gravity is added, unlike Unity, where a body with the default useGravity
                // falls.
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        static Collider[] Active() => Engine.colliders.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, ~0);
        /// <summary>Every object lies on the default layer, so a mask without that bit finds nothing.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            if ((layerMask & 1) == 0) return new Collider[0];
            return Active().Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 lo = b.center - b.extents, hi = b.center + b.extents;
                // The sphere is tested against each collider's axis-aligned world box, whereas
                // Unity tests the collider's own shape, so a rotated box reports overlaps out in
                // its box's corners.
                var nearest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                return (nearest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        /// <summary>Moves the bodies, then sends trigger enter, stay and exit for overlapping pairs.</summary>
        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.bodies.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToArray())
                rb.Integrate(Time.deltaTime);
            Collider[] all = Active();
            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            Rigidbody[] rbs = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    // Boxes are compared as axis-aligned world bounds, and two solid colliders
                    // never produce OnCollision messages here, unlike Unity.
                    if (!(all[i].isTrigger || all[j].isTrigger) || (rbs[i] is null && rbs[j] is null) || ReferenceEquals(rbs[i], rbs[j])) continue;
                    if (all[i].gameObject == all[j].gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    now.Add((all[i], all[j]));
                }
            foreach (var pair in now) Tell(pair, pairs.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in pairs.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Tell(pair, "OnTriggerExit");
            pairs = now;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        /// <summary>To the collider's object and its body's, disabled behaviours included, as Unity sends them.</summary>
        static void Tell(Collider self, Collider other, string message)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (!(rb is null) && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Engine.Send(b, message, other);
        }
    }

    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool owned;
        public bool enabled { get; set; } = true;
        /// <summary>The renderer's own material, copied from the shared one on first access.</summary>
        public Material material
        {
            get
            {
                if (!owned) { shared = shared ? new Material(shared) : new Material((Shader)null); owned = true; }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class MeshFilter : Component { public Mesh mesh; }
    public class Light : Behaviour { public float intensity = 1; }
    public class Camera : Behaviour { }
    public class Canvas : Behaviour { public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height); }
    public class CanvasGroup : Component { public float alpha = 1; }
    public class CanvasRenderer : Component
    {
        float alpha = 1;
        public void SetAlpha(float a) => alpha = a;
    }

    public class Shader : Object
    {
        public bool isSupported => true;
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture2D mainTexture;
        Shader shader;
        public Material(Shader shader) { this.shader = shader; name = "Material"; }
        internal Material(Material source) : this(source.shader)
        {
            name = source.name + " (Instance)";
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }
    public class Mesh : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class Font : Object { }
}
