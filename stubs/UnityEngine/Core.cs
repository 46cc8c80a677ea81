// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with the messages Unity sends them by name, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload here, so a destroyed object stays non-null in every test. In
    /// Unity, a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Engine.Instantiate(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored here. Unity applies it to the clone.
            Object copy = Engine.Instantiate(original);
            if (copy is GameObject go)
            {
                go.transform.position = position;
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        // False for a registered prefab: it is not in the scene, so it gets no messages.
        internal bool inScene = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type t in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            t.gameObject = this;
            components.Add(t);
        }

        public bool activeSelf => activeSelf_;

        public bool activeInHierarchy =>
            !destroyed && activeSelf_ && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf_ != value)
            {
                Engine.ChangeHierarchy(this, () => activeSelf_ = value);
            }
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (!Engine.loading && activeInHierarchy)
                {
                    Engine.Wake(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            // Parent rotation and scale are ignored: world position is the parent's position plus
            // localPosition, and eulerAngles below is summed the same way. Unity transforms both
            // through the parent's full transform.
            get => parent_ == null ? localPosition : parent_.position + localPosition;
            set => localPosition = parent_ == null ? value : value - parent_.position;
        }

        public Vector3 eulerAngles
        {
            get => parent_ == null ? localEulerAngles : parent_.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent_ == null ? value : value - parent_.eulerAngles;
        }

        public Transform parent
        {
            get => parent_;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Vector3 angles = eulerAngles;
            Engine.ChangeHierarchy(gameObject, () =>
            {
                if (parent_ != null)
                {
                    parent_.children.Remove(this);
                }
                else
                {
                    Engine.roots.Remove(gameObject);
                }
                parent_ = p;
                if (p != null)
                {
                    p.children.Add(this);
                }
                else
                {
                    Engine.roots.Add(gameObject);
                }
            });
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = angles;
            }
        }

        internal void Attach(Transform p)
        {
            parent_ = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            if (parent_ != null)
            {
                parent_.children.Remove(this);
                parent_ = null;
            }
        }

        /// <summary>A path of child names split by '/'; inactive children are found too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localEulerAngles += axis.normalized * angle;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // This is simply localPosition here, ignoring anchors and pivot. Unity measures
            // anchoredPosition from the anchors, so the two differ unless the anchors sit at the
            // parent's pivot.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;

        public bool enabled
        {
            get => enabled_;
            set
            {
                if (enabled_ != value)
                {
                    Engine.ChangeEnabled(this, () => enabled_ = value);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double waitUntil;
        internal int lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    /// <summary>
    /// What the engine does between the scripts: loading a scene, running frames, sending messages.
    /// The host calls BeginLoad, builds the objects, then EndLoad, and Frame once a frame.
    /// </summary>
    public static class Engine
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double time;
            internal float repeat;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        static double fixedTime;

        /// <summary>Where Debug.Log and the stand-ins print.</summary>
        public static System.IO.TextWriter Output { get; set; } = Console.Out;

        /// <summary>The scene's root objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Clears the scene, the time and the input, and starts loading a new scene.</summary>
        public static void BeginLoad()
        {
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.Reset();
            Input.EndFrame();
            fixedTime = 0;
            loading = true;
        }

        /// <summary>Awake and OnEnable on every active component, then OnApplicationPause(false).</summary>
        public static void EndLoad()
        {
            loading = false;
            var woken = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.awoken && mb.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                    woken.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in woken)
            {
                Send(mb, "OnApplicationPause", false);
            }
        }

        /// <summary>One frame of dt seconds: Start, FixedUpdate, Update, coroutines, invokes, tweens.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (Live(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            Time.inFixedStep = true;
            while (fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in list)
                {
                    if (Live(mb) && mb.started)
                    {
                        Send(mb, "FixedUpdate");
                    }
                }
            }
            Time.inFixedStep = false;
            foreach (MonoBehaviour mb in list)
            {
                if (Live(mb) && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            // No LateUpdate is sent at any point in the frame. Unity calls LateUpdate on every
            // live behaviour each frame after Update.
            RunCoroutines();
            RunInvokes();
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var d in pendingDestroys.Where(d => d.time <= Time.timeAsDouble + 1e-6).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) => mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>The method of that name on the type or a base type, private ones included.</summary>
        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls the message if the component has it; an exception is logged, as Unity does.</summary>
        public static object Send(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Send(mb, "OnEnable");
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        /// <summary>Runs a change to the hierarchy and sends Awake, OnEnable and OnDisable where it turns them.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            if (loading)
            {
                change();
                return;
            }
            var before = Tree(go).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Select(mb => (mb, active: mb.gameObject.activeInHierarchy)).ToList();
            change();
            foreach (var (mb, active) in before)
            {
                bool now = mb.gameObject.activeInHierarchy;
                if (now && !active)
                {
                    if (!mb.awoken)
                    {
                        Wake(mb);
                    }
                    else if (mb.enabled)
                    {
                        Send(mb, "OnEnable");
                    }
                }
                else if (!now && active && mb.awoken)
                {
                    coroutines.RemoveAll(c => c.owner == mb);
                    if (mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void ChangeEnabled(Behaviour b, Action change)
        {
            change();
            if (b is MonoBehaviour mb && !loading && mb.awoken && mb.gameObject.activeInHierarchy)
            {
                Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static Object Instantiate(Object original)
        {
            if (!(original is GameObject src))
            {
                // A component, like any other non-GameObject, is copied alone: the copy still
                // points at the original's GameObject but is not on it. Unity's Instantiate of a
                // component clones the whole GameObject and returns the copy's component.
                Object o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (Component c in Tree(copy).SelectMany(g => g.components))
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v != null && map.TryGetValue(v, out object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            copy.inScene = true;
            roots.Add(copy);
            if (copy.activeInHierarchy)
            {
                foreach (MonoBehaviour mb in Tree(copy).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                {
                    Wake(mb);
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var t = (Transform)Activator.CreateInstance(src.transform.GetType());
            t.localPosition = src.transform.localPosition;
            t.localScale = src.transform.localScale;
            t.localEulerAngles = src.transform.localEulerAngles;
            if (src.transform is RectTransform r)
            {
                ((RectTransform)t).sizeDelta = r.sizeDelta;
            }
            var copy = new GameObject(src.name, t) { tag = src.tag, activeSelf_ = src.activeSelf_ };
            map[src] = copy;
            map[src.transform] = t;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                // Each component is copied field by field, so a list, an array or any other object
                // field is shared with the original. The remap in Instantiate only swaps fields
                // that directly hold a copied GameObject, component or transform. Unity copies
                // serialized fields and also remaps references inside lists.
                var c2 = (Component)c.ShallowCopy();
                c2.gameObject = copy;
                if (c2 is MonoBehaviour mb)
                {
                    mb.awoken = false;
                    mb.started = false;
                    behaviours.Add(mb);
                }
                copy.components.Add(c2);
                map[c] = c2;
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(t);
            }
            return copy;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (t > 0)
            {
                pendingDestroys.Add((obj, Time.timeAsDouble + t));
            }
            else
            {
                // With no delay, the object and its tree are destroyed at once, inside the caller.
                // Unity waits until after the current Update loop, so there the object stays
                // usable for the rest of that frame.
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed)
            {
                return;
            }
            if (!(obj is GameObject go))
            {
                // A component or asset is only marked destroyed and stays in its GameObject's
                // list, so GetComponent still returns it. A MonoBehaviour destroyed this way gets
                // neither OnDisable nor OnDestroy. Unity removes a destroyed component and sends
                // it those messages.
                obj.destroyed = true;
                return;
            }
            foreach (GameObject g in Tree(go).ToList())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
                {
                    if (mb.awoken && mb.enabled && g.activeInHierarchy)
                    {
                        Send(mb, "OnDisable");
                    }
                    Send(mb, "OnDestroy");
                    behaviours.Remove(mb);
                    coroutines.RemoveAll(c => c.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                    mb.destroyed = true;
                }
                g.destroyed = true;
            }
            go.transform.Detach();
            roots.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
            }
            else if (co.routine.Current is WaitForSeconds w)
            {
                // Any other yielded value, a nested Coroutine or IEnumerator included, leaves
                // waitUntil in the past, so the routine resumes on the next frame. Unity waits for
                // a yielded nested coroutine to finish.
                co.waitUntil = Time.timeAsDouble + w.seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co) || co.lastFrame == Time.frameCount)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (Time.timeAsDouble + 1e-4 >= co.waitUntil)
                {
                    Step(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || Time.timeAsDouble + 1e-4 < inv.time || !inv.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (inv.repeat > 0)
                {
                    inv.time += inv.repeat;
                }
                else
                {
                    invokes.Remove(inv);
                }
                Send(inv.owner, inv.method);
            }
        }
    }
}
