// A stand-in for the Unity player loop: messages, coroutines, scenes, time and input. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30;
        // Objects made while this is set are prefabs: outside any scene, they get no messages.
        public static bool MakingPrefabs;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly HashSet<string> KeysHeld = new HashSet<string>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static bool Quitting { get; private set; }
        public static int ActiveScene { get; private set; } = -1;
        static int FrameCount;
        // The frame whose Start messages have run before its input is read (see Begin).
        static MonoBehaviour[] begun;

        static bool building;
        static int quiet;
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly HashSet<GameObject> sceneObjects = new HashSet<GameObject>();
        static List<MonoBehaviour> ticking = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;
        static HashSet<string> heldBefore = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        class Routine
        {
            public MonoBehaviour owner;
            public int generation, frame;
            public float time;
            public IEnumerator steps;
            public AsyncOperation operation;
        }

        // Unloads the scene and clears the loop, for a fresh start of the game in the same process.
        public static void Reset()
        {
            Unload();
            pendingScene = -1;
            pendingOperation = null;
            begun = null;
            Quitting = false;
            ActiveScene = -1;
            KeysHeld.Clear();
            heldBefore.Clear();
            Axes.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Time.deltaTime = 0;
            UnityEngine.Random.InitState(0);
        }

        // Lets a key go, so that pressing it again in the next frame counts as a new press.
        public static void Release(string key)
        {
            KeysHeld.Remove(key);
            heldBefore.Remove(key);
        }

        public static List<GameObject> SceneObjects() => sceneObjects.Where(g => !g.destroyed).OrderBy(g => g.id).ToList();

        internal static void Register(GameObject go)
        {
            if (go.prefab) return;
            sceneObjects.Add(go);
            if (building) built.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.prefab) return;
            if (c is MonoBehaviour mb && (Find(c.GetType(), "Start", 0) != null || Find(c.GetType(), "Update", 0) != null)) ticking.Add(mb);
            if (c is Collider col)
            {
                col.slot = colliders.Count;
                colliders.Add(col);
            }
            if (c is Rigidbody rb) Physics.bodies.Add(rb);
        }

        static bool Live(GameObject go) => !go.prefab && !building && quiet == 0;

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && Live(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Activated(GameObject go)
        {
            if (!Live(go)) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Deactivated(GameObject go)
        {
            if (go.prefab) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                mb.routineGeneration++;
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !Live(mb.gameObject) || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object o)
        {
            if (o) doomed.Add(o);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivated(go);
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            go.transform.parent?.children.Remove(go.transform);
            Forget(go);
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            sceneObjects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is Collider col) RemoveCollider(col);
                if (c is Rigidbody rb) Physics.bodies.Remove(rb);
            }
            foreach (Transform child in go.transform.children) Forget(child.gameObject);
        }

        static void RemoveCollider(Collider c)
        {
            if (c.slot < 0) return;
            Collider last = colliders[colliders.Count - 1];
            colliders[c.slot] = last;
            last.slot = c.slot;
            colliders.RemoveAt(colliders.Count - 1);
            c.slot = -1;
        }

        static void Unload()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            sceneObjects.Clear();
            ticking.Clear();
            colliders.Clear();
            routines.Clear();
            doomed.Clear();
            Physics.Clear();
        }

        public static void Load(int index)
        {
            pendingScene = -1;
            Unload();
            building = true;
            built.Clear();
            Scenes[index]();
            building = false;
            ActiveScene = index;
            foreach (GameObject go in built.ToList())
            {
                if (go.transform.parent == null && go.activeInHierarchy) Activated(go);
            }
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
            Begin();
        }

        internal static void LoadLater(int index, AsyncOperation operation)
        {
            pendingScene = index;
            pendingOperation = operation;
        }

        // Opens the next frame up to its Start messages; a loaded scene does so at once, so that no
        // input reaches it before its Start has run.
        static void Begin()
        {
            FrameCount++;
            // deltaTime here is always the fixed step of 1/30 second times timeScale, where Unity
            // measures each frame's real duration.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            begun = ticking.ToArray();
            foreach (MonoBehaviour mb in begun)
            {
                if (mb.destroyed || !mb.awoken || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        public static void Frame()
        {
            if (begun == null) Begin();
            MonoBehaviour[] snapshot = begun;
            begun = null;
            Input.held = new HashSet<string>(KeysHeld);
            Input.down = new HashSet<string>(KeysHeld.Where(k => !heldBefore.Contains(k)));
            // mousePosition is the running sum of the mouse axes since start, not a pixel position
            // on a screen as in Unity.
            Input.mousePosition += new Vector3(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"), 0);

            foreach (MonoBehaviour mb in snapshot)
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            }

            Routine[] current = routines.ToArray();
            List<Routine> waiting = new List<Routine>();
            foreach (Routine r in current)
            {
                if (r.owner.destroyed || r.generation != r.owner.routineGeneration) continue;
                bool due = FrameCount >= r.frame && Time.time >= r.time && (r.operation == null || r.operation.isDone);
                if (!due || Advance(r)) waiting.Add(r);
            }
            waiting.AddRange(routines.Skip(current.Length));
            routines = waiting;

            // Physics steps once per frame, after Update and the coroutines, with the frame's
            // deltaTime; Unity instead runs physics on its own fixed step, before Update.
            Physics.Step(Time.deltaTime);

            heldBefore = new HashSet<string>(KeysHeld);
            Axes.Clear();
            while (doomed.Count > 0)
            {
                Object[] now = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in now)
                {
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c && !c.destroyed)
                    {
                        // A component destroyed alone is only marked and detached here: a
                        // MonoBehaviour gets no OnDisable or OnDestroy, which Unity sends it.
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                        if (c is Collider col) RemoveCollider(col);
                    }
                }
            }
            ticking = ticking.Where(mb => !mb.destroyed && (!mb.started || Find(mb.GetType(), "Update", 0) != null)).ToList();
            if (pendingScene >= 0) Load(pendingScene);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, generation = owner.routineGeneration, steps = steps };
            if (Advance(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            r.frame = FrameCount + 1;
            // Only WaitForSeconds and AsyncOperation hold a routine past the next frame. A yielded
            // Coroutine here waits one frame, where Unity waits for that coroutine to finish.
            r.time = r.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            r.operation = r.steps.Current as AsyncOperation;
            return true;
        }

        public static void Quit()
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.awoken) Send(mb, "OnApplicationQuit");
                }
            }
            Quitting = true;
        }

        static T[] GetComponents<T>(this GameObject go) => go.components.OfType<T>().ToArray();

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message by name on the most derived type; an exception is logged and the frame goes on.
        internal static void Send(MonoBehaviour mb, string name, object argument = null)
        {
            MethodInfo m = Find(mb.GetType(), name, argument == null ? 0 : 1);
            if (m == null) return;
            try
            {
                m.Invoke(mb, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void SendAll(GameObject go, string name, object argument)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Send(mb, name, argument);
        }

        // Copies a prefab or object as Unity's Instantiate does: serialized fields are copied, and
        // references into the copied hierarchy point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            quiet++;
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(pair.Value, CloneValue(f.GetValue(from), map));
                }
            }
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            quiet--;
            if (copy.activeInHierarchy) Activated(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = go.AddQuietly(c.GetType());
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] list)) return list;
            List<FieldInfo> found = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) found.Add(f);
                }
            }
            return fields[type] = found.ToArray();
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in SerializedFields(type)) f.SetValue(copy, CloneValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 mousePosition;
        public static bool GetKey(string key) => held.Contains(key);
        public static bool GetKeyDown(string key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey("mouse " + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);
        static float Key(string key) => GetKey(key) ? 1 : 0;
        public static float GetAxisRaw(string axis)
        {
            // Horizontal and Vertical read only the a, d, w and s keys here; Unity's default axes
            // also take the arrow keys.
            if (axis == "Horizontal") return Key("d") - Key("a");
            if (axis == "Vertical") return Key("w") - Key("s");
            return StandIn.Engine.Axes.TryGetValue(axis, out float v) ? v : 0;
        }
        /// <summary>
        /// GetAxis gives the raw value, so keys jump straight to -1, 0 or 1, where Unity smooths
        /// its keyboard axes.
        /// </summary>
        public static float GetAxis(string axis) => GetAxisRaw(axis);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => StandIn.Engine.LoadLater(sceneBuildIndex, null);
        /// <summary>
        /// The scene is built in one go when the current frame ends, and isDone turns true with it;
        /// Unity loads asynchronously over frames and reports progress.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation();
            StandIn.Engine.LoadLater(sceneBuildIndex, operation);
            return operation;
        }
    }
}
