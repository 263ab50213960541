// Stand-in for the game engine (UnityEngine), not the engine: objects, components and behaviours with
// only the members that src/ uses, written from its callers so that the scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object counts as false, as in the engine.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        /// <summary>
        /// Removal takes effect at once here, so the object is gone for the rest of the same frame,
        /// whereas Unity destroys it at the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) go.Remove();
            else if (o is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); c.destroyed = true; }
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        public static void DestroyObject(Object o) { Destroy(o); }

        /// <summary>
        /// Only GameObjects are accepted here, and each copied component is a fresh instance with
        /// just enabled carried over, unlike Unity, which clones any Object with its serialized
        /// field values.
        /// </summary>
        public static Object Instantiate(Object original) { return ((GameObject)original).Copy(original.name + "(Clone)"); }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Host.objects.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly bool inScene;

        public GameObject(string name) : this(name, true) { }

        // An object outside the scene is an asset (a bundle's prefab): it is not updated and its
        // components are not woken.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            if (inScene) Host.objects.Add(this);
        }

        public Transform transform { get; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>
        /// Only an exact name among objects in the scene matches; unlike Unity, a name with '/' is
        /// not read as a path.
        /// </summary>
        public static GameObject Find(string name) { return Host.objects.FirstOrDefault(g => g.name == name); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (inScene) Host.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Tree().SelectMany(g => g.components.OfType<T>()).ToArray(); }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));
        }

        // The app's UnitySendMessage: the named method of each behaviour, with its string argument.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = b.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (method == null) continue;
                received = true;
                Host.Guard(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { value ?? "" }));
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void Remove()
        {
            foreach (GameObject g in Tree().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                Host.objects.Remove(g);
            }
            transform.parent = null;
        }

        internal GameObject Copy(string copyName)
        {
            GameObject copy = new GameObject(copyName);
            copy.transform.localScale = transform.localScale;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component added = copy.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)added).enabled = b.enabled;
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Copy(child.gameObject.name).transform.parent = copy.transform;
            return copy;
        }
    }

    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        // The stand-in's own record of the turns made by RotateAround.
        public System.Numerics.Quaternion rotation = System.Numerics.Quaternion.Identity;

        // Setting the parent keeps the world position, as in the engine.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// The parent's scale and rotation are ignored here: a child sits at the parent's position
        /// plus its localPosition, whereas Unity scales and rotates localPosition by the parent.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        /// <summary>
        /// Only direct children are searched and no path is parsed, unlike Unity's Transform.Find.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.gameObject.name == childName); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = System.Numerics.Quaternion.CreateFromAxisAngle(
                System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(axis.x, axis.y, axis.z)), angle * MathF.PI / 180f);
            var offset = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(position.x - point.x, position.y - point.y, position.z - point.z), turn);
            position = new Vector3(point.x + offset.X, point.y + offset.Y, point.z + offset.Z);
            rotation = turn * rotation;
        }
    }
}
