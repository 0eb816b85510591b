// Stand-in for UnityEngine core: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject (Unity is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => instanceId;
        /// <summary>
        /// Prints the short type name, such as "Player (GameObject)", whereas Unity prints the full
        /// type name, such as "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroys at the end of the current frame (the next Engine.Step when called between frames).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj);
            }
        }

        /// <summary>Of a GameObject, the only kind the code instantiates.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject original gets past this cast, so passing a Component throws
            // InvalidCastException here. Unity instead clones that component's whole GameObject
            // and returns the matching component of the copy.
            var source = (GameObject)(Object)original;
            // A loaded prefab is built again from its source; a live object is cloned.
            bool isPrefab = source.prefabPath != null && !source.isLive;
            GameObject clone = isPrefab ? Resources.BuildPrefab(source.prefabPath) : SceneCloner.Clone(source);
            clone.prefabPath = null;
            // The clone gets a space before "(Clone)", whereas Unity names it "Player(Clone)" with
            // no space, so code that matches clone names sees a different string here.
            clone.name = source.name + " (Clone)";
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            clone.activeSelfValue = source.activeSelf;
            Engine.MakeLive(clone);
            return (T)(Object)clone;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)Engine.LiveComponents(typeof(T)).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.LiveComponents(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Engine.LiveComponents(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isLive;
        internal string prefabPath;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            isLive = live;
            // Every object here gets a RectTransform, so a cast to RectTransform succeeds on any
            // object. In Unity, a new GameObject gets a plain Transform, and the cast would fail.
            transform = new RectTransform();
            transform.go = this;
            components.Add(transform);
            if (live)
            {
                Engine.AddRoot(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy)
            {
                Engine.HierarchyActivationChanged(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.OnAdded();
            if (isLive)
            {
                Engine.Register(c);
                Engine.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.go.components.OfType<T>());
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, includeInactive, found);
            }
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        /// <summary>An active object by name (any depth), or by slash path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            IEnumerable<Transform> candidates = Engine.Roots.Select(g => g.transform);
            if (parts.Length == 1)
            {
                candidates = candidates.SelectMany(Descendants);
            }
            foreach (Transform start in candidates)
            {
                GameObject hit = FindPath(start, parts, 0);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (Transform c in t.children.ToArray())
            {
                foreach (Transform d in Descendants(c))
                {
                    yield return d;
                }
            }
        }

        static GameObject FindPath(Transform t, string[] parts, int i)
        {
            if (t.go.name != parts[i] || !t.go.activeSelfValue)
            {
                return null;
            }
            if (i == parts.Length - 1)
            {
                return t.go.activeInHierarchy ? t.go : null;
            }
            foreach (Transform c in t.children)
            {
                GameObject hit = FindPath(c, parts, i + 1);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object (as an animation event does).</summary>
        internal void SendMessageInternal(string methodName)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.SendMessage(b, methodName, null);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        /// <summary>Runs when the component is added, before Awake (and for prefabs, which never wake).</summary>
        internal virtual void OnAdded()
        {
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    Engine.RefreshEnabled(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; its state is kept by the Engine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int readyFrame;
        internal double waitUntil = -1;
        internal bool waitEndOfFrame;
        internal Coroutine waitingOn;
        internal Coroutine nestedChild;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    /// <summary>AddComponent (and the prefab loader) adds the named components first if missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
