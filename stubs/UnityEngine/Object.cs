// Stand-in for the Unity engine (not the engine): objects, game objects, components and transforms, with
// the members the scripts call and the behaviour they rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        // A destroyed object compares equal to null and is false, as in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Destruction is immediate here, so the object compares equal to null at once, whereas the
        /// engine defers it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject) EngineHost.DestroyGameObject((GameObject)o);
            else if (o is Component) EngineHost.DestroyComponent((Component)o);
            else o.destroyed = true;
        }

        // Here the kept object moves to the top of the hierarchy, where the engine keeps such objects.
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? ((Component)o).gameObject;
            go.transform.SetParent(null, true);
            go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating sends nothing here, whereas the engine sends OnDisable to each active and
        /// enabled script under the object.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) EngineHost.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Adds the components named by [RequireComponent] first; a script gets its serialized fields, and wakes
        // at once when the object is active.
        public Component AddComponent(Type type)
        {
            // Only the first type named in each RequireComponent is added here, whereas the engine
            // also adds the second and third types it names.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null) EngineHost.Register(behaviour);
            return component;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>(includeInactive);
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so setting it sends neither OnEnable nor OnDisable, as the
        /// engine's property does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        // Runs the routine at once up to its first yield; it then goes on one frame at a time.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This runs even when the object is inactive, whereas the engine refuses to start a
            // coroutine there and logs an error.
            if (routine.MoveNext()) EngineHost.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            return new Coroutine();
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine { }

    public class WaitForEndOfFrame { }

    // No rotation: a position and a scale under the parent.
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 oldPosition = position, oldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                localScale = parent == null ? oldScale : Divide(oldScale, parent.lossyScale);
            }
            if (!wasActive && gameObject.activeInHierarchy) EngineHost.Activate(gameObject);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
    }

    public class RectTransform : Transform
    {
        // Set by the host, as the layout would.
        public Rect rect = new Rect(0, 0, 100, 100);
    }
}
