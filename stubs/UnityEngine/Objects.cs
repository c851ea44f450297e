// Stand-in for the UnityEngine engine (not the real engine): objects, components and the 2D
// transform hierarchy. A destroyed object reads as false and equals null, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        public string name;
        internal bool doomed, destroyed;

        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }

        /// <summary>Builds a fresh copy of a prefab that Resources.Load returned, and wakes it.</summary>
        public static Object Instantiate(Object original)
        {
            // Unity can clone any object, including scene objects and components, while this stub
            // throws an ArgumentException for anything but a prefab loaded from Resources.
            GameObject prefab = original as GameObject;
            if (ReferenceEquals(prefab, null) || prefab.prefab == null)
                throw new ArgumentException("Only prefabs loaded from Resources can be instantiated");
            return Resources.Build(prefab);
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        /// <summary>
        /// Unity also accepts types that are not components and skips inactive objects; this stub
        /// has no inactive state to skip.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.objects)
                foreach (Component component in gameObject.components)
                    if (component is T t && !component.destroyed)
                        found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Newtonsoft.Json.Linq.JObject prefab;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, null) { }

        internal GameObject(string name, Newtonsoft.Json.Linq.JObject prefab)
        {
            this.name = name;
            this.prefab = prefab;
            if (prefab != null)
                return;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.Added(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
                if (component is T t && !component.destroyed)
                    return t;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    /// <summary>Its Awake, Start, FixedUpdate, Update and OnCollisionEnter2D are called by name.</summary>
    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>
    /// A 2D hierarchy: a child's world position is its parent's position plus the parent's z
    /// rotation applied to the parent's lossy scale times the local position.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        float localRotation;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// When worldPositionStays is true, only the world position is kept; Unity also keeps world
        /// rotation and scale, which here change with the new parent.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        /// <summary>
        /// Only a direct child with exactly that name is found, while Unity's lookup by name also
        /// follows a slash-separated path.
        /// </summary>
        public Transform FindChild(string childName)
        {
            foreach (Transform child in children)
                if (child.gameObject.name == childName)
                    return child;
            return null;
        }

        /// <summary>
        /// Only rotation about z exists here, while Unity keeps a full 3D rotation.
        /// </summary>
        float rotation { get { return (parentTransform == null ? 0 : parentTransform.rotation) + localRotation; } }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, Wrap(localRotation)); }
            set { localRotation = value.z; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, Wrap(rotation)); }
            set { localRotation += value.z - rotation; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                    return localScale;
                Vector3 scale = parentTransform.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                    return localPosition;
                Vector3 origin = parentTransform.position, scale = parentTransform.lossyScale;
                Vector2 offset = Turn(new Vector2(localPosition.x * scale.x, localPosition.y * scale.y), parentTransform.rotation);
                return new Vector3(origin.x + offset.x, origin.y + offset.y, origin.z + localPosition.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 origin = parentTransform.position, scale = parentTransform.lossyScale;
                Vector2 offset = Turn(new Vector2(value.x - origin.x, value.y - origin.y), -parentTransform.rotation);
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, value.z - origin.z);
            }
        }

        static float Wrap(float degrees) { return ((degrees % 360) + 360) % 360; }

        static Vector2 Turn(Vector2 v, float degrees)
        {
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad), sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public string sortingLayerName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Canvas : Component { }
}
