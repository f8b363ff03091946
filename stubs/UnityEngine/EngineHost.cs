// Stand-in for the Unity engine (not the engine): the player loop and the life cycle of the scripts.
// RunFrames and Reset are for the host (the example and the tests) alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static readonly string paramsFile = AMConfigsParser.AMParseJsonConfig.file;

        // One frame: Start once, FixedUpdate, Update, due Invokes, then each coroutine's next step.
        public static void RunFrames(int count)
        {
            for (int frame = 0; frame < count; frame++)
            {
                Input.NextFrame();
                foreach (var b in behaviours.ToArray())
                    if (b.isActiveAndEnabled && !b.started)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                // FixedUpdate runs exactly once a frame here, whereas the engine runs it on a
                // fixed time step, so a frame may have none or several.
                foreach (var name in new[] { "FixedUpdate", "Update" })
                    foreach (var b in behaviours.ToArray())
                        if (b.isActiveAndEnabled && b.started) Send(b, name);
                Time.time += Time.unscaledDeltaTime;
                foreach (var invoke in invokes.Where(i => i.Item3 <= Time.time).ToArray())
                {
                    invokes.Remove(invoke);
                    if (invoke.Item1) Send(invoke.Item1, invoke.Item2);
                }
                // What a routine yields is ignored here, so it always resumes the next frame. The
                // engine instead waits, for instance, until a WaitForSeconds has passed, or until
                // the frame has ended for a WaitForEndOfFrame.
                foreach (var routine in coroutines.ToArray())
                    if (!routine.Key || !routine.Key.gameObject.activeInHierarchy || !Step(routine.Value))
                        coroutines.Remove(routine);
                // What was pressed was down for this frame only.
                Input.NextFrame();
            }
        }

        // Empties the scene and every stand-in's state, as a new start of the program would.
        public static void Reset()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToArray())
                DestroyGameObject(go);
            coroutines.Clear();
            invokes.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0;
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AMConfigsParser.AMParseJsonConfig.file = paramsFile;
            AMEvents.Ad.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            com.amazon.device.iap.cpt.AmazonIapV2Impl.Reset();
        }

        static bool Step(IEnumerator routine)
        {
            try { return routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); return false; }
        }

        internal static void Register(MonoBehaviour b)
        {
            Serialize(b);
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) Wake(b);
        }

        // What the engine's loader gives a script's serialized fields that the scene leaves empty.
        static void Serialize(MonoBehaviour b)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = b.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(flags))
                {
                    var t = field.FieldType;
                    if (field.GetValue(b) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) continue;
                    if (t == typeof(string)) field.SetValue(b, "");
                    else if (t.IsArray) field.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !typeof(Object).IsAssignableFrom(t)
                             && t.GetConstructor(Type.EmptyTypes) != null)
                        field.SetValue(b, Activator.CreateInstance(t));
                }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Send(b, "Awake");
            }
            if (b.isActiveAndEnabled) Send(b, "OnEnable");
        }

        // The object has just become active in the hierarchy: its scripts and those of its active children wake.
        internal static void Activate(GameObject go)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>())
                if (go.activeInHierarchy && !b.destroyed) Wake(b);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
                DestroyGameObject(child.gameObject);
            foreach (var component in go.components.ToArray())
                DestroyComponent(component);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            GameObject.all.Remove(go);
        }

        internal static void DestroyComponent(Component component)
        {
            var b = component as MonoBehaviour;
            if (b != null)
            {
                behaviours.Remove(b);
                // Only OnDestroy is sent here, whereas the engine first sends OnDisable to a
                // script that is active and enabled.
                if (b.awake) Send(b, "OnDestroy");
            }
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }

        // Calls a script's message method (Awake, Start, Update, ...) if it has one; what it throws is logged.
        static void Send(MonoBehaviour b, string message)
        {
            var key = Tuple.Create(b.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (var type = b.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try { if (method != null) method.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }
}
