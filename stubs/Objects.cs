// A stand-in for Unity's object model (objects, game objects, components, transforms); it is not Unity.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !a, bGone = !b;
            if (aGone || bGone) return aGone && bGone;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => id;

        public static void Destroy(Object o) => Engine.Destroy(o);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);
    }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class GameObject : Object
    {
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        bool active = true, live = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            prefab = Engine.MakingPrefabs;
            transform = (Transform)Attach(new Transform());
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => live;

        // Keeps activeInHierarchy up to date below this object after a change of state or parent.
        internal void Refresh()
        {
            Transform parent = transform.parent;
            live = active && (ReferenceEquals(parent, null) || parent.gameObject.live);
            foreach (Transform child in transform.children) child.gameObject.Refresh();
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = live;
            active = value;
            Refresh();
            if (was && !live) Engine.Deactivated(this);
            if (!was && live) Engine.Activated(this);
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            Engine.Awaken(c);
            return c;
        }
        internal Component AddQuietly(Type type) => Attach((Component)Activator.CreateInstance(type));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default;
        }
        /// <summary>
        /// This search also looks in inactive game objects and their children, unlike Unity, whose
        /// default call skips components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
        /// <summary>
        /// Components on inactive children are collected too, whereas Unity's parameterless call
        /// leaves them out.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list);
            return list.ToArray();
        }
        void Collect<T>(List<T> list)
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
            }
            foreach (Transform child in transform.children) child.gameObject.Collect(list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal int routineGeneration;
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        Vector3 localPos, worldPos, localScl = Vector3.one, worldScl = Vector3.one;
        Quaternion localRot = Quaternion.identity, worldRot = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal int version;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get { return worldPos; }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); Recompute(); }
        }
        public Vector3 localPosition { get { return localPos; } set { localPos = value; Recompute(); } }
        public Quaternion rotation
        {
            get { return worldRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.worldRot) * value; Recompute(); }
        }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Recompute(); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; Recompute(); } }
        public Vector3 lossyScale => worldScl;
        public Vector3 eulerAngles => worldRot.eulerAngles;
        public Vector3 forward => worldRot * Vector3.forward;
        public Vector3 up => worldRot * Vector3.up;

        void Recompute()
        {
            version++;
            if (parentTransform == null)
            {
                worldPos = localPos;
                worldRot = localRot;
                worldScl = localScl;
            }
            else
            {
                worldPos = parentTransform.TransformPoint(localPos);
                worldRot = parentTransform.worldRot * localRot;
                worldScl = Vector3.Scale(parentTransform.worldScl, localScl);
            }
            foreach (Transform child in children) child.Recompute();
        }

        public Vector3 TransformPoint(Vector3 p) => worldPos + worldRot * Vector3.Scale(worldScl, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(worldRot) * (p - worldPos);
            return new Vector3(v.x / worldScl.x, v.y / worldScl.y, v.z / worldScl.z);
        }
        public Vector3 TransformDirection(Vector3 d) => worldRot * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                localPos = p == null ? worldPos : p.InverseTransformPoint(worldPos);
                localRot = p == null ? worldRot : Quaternion.Inverse(p.worldRot) * worldRot;
                localScl = p == null ? worldScl : new Vector3(worldScl.x / p.worldScl.x, worldScl.y / p.worldScl.y, worldScl.z / p.worldScl.z);
            }
            Recompute();
            gameObject.Refresh();
            if (was && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
            if (!was && gameObject.activeInHierarchy) Engine.Activated(gameObject);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - worldPos, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Names resolve only from this list, which starts with Unity's built-in names for layers 0
        /// to 5. Any other name gives -1 unless it is added here.
        /// </summary>
        public static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => layerNames.IndexOf(name);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, whereas Unity's Debug.Log writes to its console and
        /// player log.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        // The save folder: the GAME_SAVE_DIR setting, else "saves" in the working directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(path)) path = System.IO.Path.GetFullPath("saves");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void Quit() => Engine.Quit();
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// This is a plain field, so setting it only stores the value, while Unity's lockState
        /// property actually locks or frees the cursor.
        /// </summary>
        public static CursorLockMode lockState;
    }

    [Serializable]
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Reading material only returns this field, whereas in Unity the getter gives a
        /// per-renderer copy of the shared material.
        /// </summary>
        public Material material = new Material();
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        /// <summary>
        /// Triggers are only appended to this list and never consumed, whereas Unity sets a trigger
        /// parameter on the controller that resets once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }
}
