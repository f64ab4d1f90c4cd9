// Plain stand-in for Unity's engine, written for this project: the frame loop and lifecycle (Engine, the
// host's hooks), coroutines, Invoke, Destroy, Instantiate, Time, Input, Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Drives a host-run frame loop over a scene held as a list of root transforms, with lists of
    /// updating behaviours, pending Starts, coroutines, Invokes and timed destroys. Each Step
    /// advances the frame count and game time, latches input, then runs Starts, FixedUpdate,
    /// Update, coroutines, Invokes and LateUpdate, then due destroys, and finally prunes finished
    /// coroutines and fired or cancelled Invokes. Script messages are found by reflection on the
    /// script's own types and cached by type and name. Instantiate builds the copy under a held
    /// root, copies fields with references into the copied hierarchy remapped, and then activates
    /// it. Reset destroys the roots, clears every list and the clock, and raises OnReset so other
    /// static classes restore their defaults; Time, Input and Screen read this state.
    /// </summary>
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new();
        internal bool m_Done, m_HasTime;
        internal int m_YieldFrame = -1;
        internal double m_ResumeTime;
        internal Coroutine m_WaitFor;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Engine
    {
        const double Eps = 1e-6;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public MethodInfo Method;
            public double Due;
            public int Frame;
            public bool Cancelled;
        }

        sealed class FieldPlan
        {
            public FieldInfo Field;
            public bool EngineRules, Skip, IsUnityEvent;
        }

        static readonly List<Transform> s_Roots = new();
        static readonly List<Behaviour> s_Updaters = new();
        static readonly List<Behaviour> s_PendingStarts = new();
        static readonly List<Coroutine> s_Coroutines = new();
        static readonly List<InvokeEntry> s_Invokes = new();
        static readonly List<(Object Obj, double Due)> s_Destroys = new();
        static readonly Dictionary<(Type, string), List<MethodInfo>> s_Methods = new();
        static readonly Dictionary<Type, FieldPlan[]> s_Plans = new();
        static readonly Dictionary<Type, bool> s_NeedsDeep = new();

        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_Frame;

        // Host hooks (no Unity name).
        public static bool CatchExceptions;
        public static event Action OnReset;

        public static void SetLayerName(int layer, string name) => LayerMask.SetName(layer, name);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++) Step(1f / 60f);
        }

        public static void Step(float dt)
        {
            if (dt < 0f) dt = 0f;
            s_Frame++;
            s_DeltaTime = dt;
            s_Time += dt;
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate is called once per Step with that frame's dt, whereas Unity calls it on
            // its own fixed timestep, zero or more times in a frame.
            CallUpdates("FixedUpdate");
            CallUpdates("Update");
            RunCoroutines();
            RunInvokes();
            CallUpdates("LateUpdate");
            RunDestroys();
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        public static void Reset()
        {
            bool catching = CatchExceptions;
            CatchExceptions = true;
            try
            {
                for (int pass = 0; pass < 10 && s_Roots.Count > 0; pass++)
                    foreach (var t in s_Roots.ToArray())
                        if (!ReferenceEquals(t, null) && t.m_GameObject != null) DestroyNow(t.m_GameObject);
            }
            finally
            {
                CatchExceptions = catching;
            }
            s_Roots.Clear();
            s_Updaters.Clear();
            s_PendingStarts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Time = 0;
            s_DeltaTime = 0f;
            s_Frame = 0;
            Input.ResetState();
            LayerMask.ResetNames();
            PlayerPrefs.ResetMemory();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Random.Reseed();
            OnReset?.Invoke();
        }

        // ---- objects and hierarchy ----

        internal static void InitGameObject(GameObject go, Type transformType)
        {
            var t = (Transform)Create(transformType);
            t.m_GameObject = go;
            go.m_Transform = t;
            go.m_Components.Add(t);
            s_Roots.Add(t);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else s_Roots.Remove(t);
            t.m_Parent = p;
            if (p != null) p.m_Children.Add(t);
            else if (!t.m_Destroyed) s_Roots.Add(t);
        }

        static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                return null;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed || type == null) return null;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type.Name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go, type);
                return go.m_Transform;
            }
            var c = (Component)Create(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is Behaviour b && go.activeInHierarchy) Wake(b);
            return c;
        }

        static void ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            var t = (Transform)Create(type);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            var list = old.m_Parent != null ? old.m_Parent.m_Children : s_Roots;
            int i = list.IndexOf(old);
            if (i >= 0) list[i] = t;
            foreach (var c in old.m_Children)
            {
                c.m_Parent = t;
                t.m_Children.Add(c);
            }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            go.m_Components[0] = t;
            go.m_Transform = t;
        }

        // Active objects, depth first in hierarchy order.
        static IEnumerable<GameObject> AllGameObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = s_Roots.Count - 1; i >= 0; i--) stack.Push(s_Roots[i]);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (go == null || go.m_Destroyed || go.m_Held || !go.m_ActiveSelf) continue;
                yield return go;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static List<Object> FindObjects(Type type)
        {
            var result = new List<Object>();
            foreach (var go in AllGameObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                    continue;
                }
                foreach (var c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && !(c is Behaviour b && !b.m_Enabled)) result.Add(c);
                }
            }
            return result;
        }

        internal static GameObject FindGameObject(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (var go in AllGameObjects())
            {
                if (go.m_Name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.m_Name == parts[i];
                }
                if (ok && (!rooted || t.m_Parent == null)) return go;
            }
            return null;
        }

        // ---- lifecycle ----

        static bool IsCoreType(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
            || t == typeof(object) || t == typeof(Transform) || t == typeof(GameObject);

        // The script's own methods of that name with at most one parameter, the most derived first.
        static List<MethodInfo> MethodsNamed(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var list)) return list;
            list = new List<MethodInfo>();
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract && !mi.ContainsGenericParameters) list.Add(mi);
                }
            }
            return s_Methods[(type, name)] = list;
        }

        static MethodInfo FindMessage(Type type, string name) => MethodsNamed(type, name).Find(mi => mi.GetParameters().Length == 0);

        // Engine messages are looked for on scripts only.
        static MethodInfo Message(Behaviour b, string name) => b is MonoBehaviour ? FindMessage(b.GetType(), name) : null;

        static bool HasUpdates(Behaviour b) => Message(b, "FixedUpdate") != null || Message(b, "Update") != null || Message(b, "LateUpdate") != null;

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var mi in MethodsNamed(type, name))
            {
                var ps = mi.GetParameters();
                if (ps.Length == 0) zero ??= mi;
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                    : ps[0].ParameterType.IsInstanceOfType(value))) one = mi;
            }
            return value != null ? one ?? zero : zero ?? one;
        }

        /// <summary>
        /// Unity logs an exception thrown by a script message and carries on with the frame; here
        /// the exception leaves the call, and so leaves Step, unless CatchExceptions is set.
        /// </summary>
        internal static object InvokeMethod(object target, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
            }
            catch (Exception e) when (CatchExceptions)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static void Report(Exception e)
        {
            if (!CatchExceptions) ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        // A message that returns an enumerator runs as a coroutine (a sent one only on an active object).
        static void Call(Behaviour b, MethodInfo m, object value = null, bool sent = false)
        {
            if (m == null) return;
            object r = InvokeMethod(b, m, value);
            if (r is IEnumerator e && b is MonoBehaviour mb && !mb.m_Destroyed && (!sent || mb.gameObject.activeInHierarchy)) StartCoroutine(mb, e, null);
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!c.m_Destroyed && c is MonoBehaviour mb) Call(mb, FindMethod(c.GetType(), methodName, value), value, true);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, Message(b, "Awake"));
            }
            if (b.m_Enabled && !b.m_Live && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            b.m_Live = true;
            if (b is MonoBehaviour && !b.m_Started && !b.m_StartQueued)
            {
                b.m_StartQueued = true;
                s_PendingStarts.Add(b);
            }
            if (HasUpdates(b)) s_Updaters.Add(b);
            Call(b, Message(b, "OnEnable"));
        }

        static void Disable(Behaviour b)
        {
            b.m_Live = false;
            if (HasUpdates(b)) s_Updaters.Remove(b);
            Call(b, Message(b, "OnDisable"));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b);
            else if (b.m_Live) Disable(b);
        }

        // Stops early when a script deactivates the object while it is being woken.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b && !b.m_Destroyed && b.m_GameObject == go) Wake(b);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.m_Parent == go.m_Transform && child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed) Activate(child.m_GameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                if (c is Behaviour b && b.m_Live) Disable(b);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
            }
        }

        static void RunStarts()
        {
            var list = s_PendingStarts.ToArray();
            s_PendingStarts.Clear();
            foreach (var b in list)
            {
                b.m_StartQueued = false;
                if (b.m_Destroyed || b.m_Started || !b.m_Live) continue;
                b.m_Started = true;
                Call(b, Message(b, "Start"));
            }
        }

        static void CallUpdates(string message)
        {
            foreach (var b in s_Updaters.ToArray())
            {
                if (!b.m_Live || !b.m_Started || b.m_Destroyed) continue;
                MethodInfo m = Message(b, message);
                if (m != null) InvokeMethod(b, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null");
                return null;
            }
            if (owner == null || owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner?.m_GameObject?.m_Name ?? "null") + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Add(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield: a nested enumerator runs inside it, a coroutine is waited
        // for, WaitForSeconds waits on game time, anything else waits a frame.
        static void Advance(Coroutine co)
        {
            co.m_HasTime = false;
            co.m_WaitFor = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack[co.m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.m_Done = true;
                    Report(e);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Add(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.m_Done) continue;
                    co.m_WaitFor = other;
                }
                else if (y is WaitForSeconds w)
                {
                    co.m_HasTime = true;
                    co.m_ResumeTime = s_Time + w.m_Seconds;
                }
                co.m_YieldFrame = s_Frame;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (var other in s_Coroutines.ToArray())
            {
                if (!other.m_Done && other.m_WaitFor == co && other.m_YieldFrame < s_Frame) Advance(other);
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner == null || co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                if (co.m_YieldFrame >= s_Frame || co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
                if (co.m_HasTime && s_Time + Eps < co.m_ResumeTime) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in s_Coroutines) if (!co.m_Done && co.m_Owner == (object)owner && match(co)) co.m_Done = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            MethodInfo m = FindMessage(owner.GetType(), name ?? "");
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = m, Due = s_Time + Math.Max(0f, time), Frame = s_Frame });
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Frame >= s_Frame || s_Time + Eps < e.Due) continue;
                e.Cancelled = true;
                InvokeMethod(e.Owner, e.Method, null);
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else s_Destroys.Add((obj, s_Time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100 && s_Destroys.Count > 0; guard++)
            {
                var due = s_Destroys.FindAll(d => s_Time + Eps >= d.Due);
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => s_Time + Eps >= d.Due);
                foreach (var d in due) DestroyNow(d.Obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                CallOnDestroy(go);
                if (go.m_Destroyed) return;
                Transform t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else s_Roots.Remove(t);
                t.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    if (b.m_Live) Disable(b);
                    if (b.m_Awoken && !b.m_Destroyed) Call(b, Message(b, "OnDestroy"));
                }
                if (c.m_Destroyed) return;
                c.m_GameObject?.m_Components.Remove(c);
                MarkComponentDestroyed(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
                {
                    b.m_Awoken = false;
                    Call(b, Message(b, "OnDestroy"));
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) MarkComponentDestroyed(c);
            foreach (var child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        static void MarkComponentDestroyed(Component c)
        {
            c.m_Destroyed = true;
            if (c is Behaviour b)
            {
                if (b.m_Live)
                {
                    b.m_Live = false;
                    s_Updaters.Remove(b);
                }
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    foreach (var e in s_Invokes) if (e.Owner == (object)mb) e.Cancelled = true;
                }
            }
        }

        // ---- Instantiate ----

        // The copy is built under a held (never waking) root, its fields are copied with references into
        // the cloned hierarchy mapped to the clones, and then it is placed at the scene root and woken.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return CloneAsset(original);
            Transform st = src.m_Transform;
            Vector3 pos = position ?? st.position;
            Quaternion rot = rotation ?? st.rotation;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs, true);
            root.m_Name = src.m_Name + "(Clone)";
            Transform rt = root.m_Transform;
            rt.m_LocalScale = st.m_LocalScale;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            rt.m_LocalPosition = pos;
            rt.m_LocalRotation = rot;
            root.m_Held = false;
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, bool held)
        {
            var go = new GameObject(src.m_Name, src.m_Transform.GetType(), held);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            pairs.Add((src.m_Transform, go.m_Transform));
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform) continue;
                var nc = (Component)Create(c.GetType());
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                Transform ct = CloneTree(child.m_GameObject, map, pairs, false).m_Transform;
                Reparent(ct, go.m_Transform);
                ct.m_LocalPosition = child.m_LocalPosition;
                ct.m_LocalRotation = child.m_LocalRotation;
                ct.m_LocalScale = child.m_LocalScale;
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            var clone = (Object)Create(original.GetType());
            CopyFields(original, clone, new Dictionary<Object, Object> { [original] = clone });
            clone.m_Name = original.m_Name + "(Clone)";
            return clone;
        }

        static bool HasNamespace(Type t, string prefix) => t.Namespace != null && t.Namespace.StartsWith(prefix);

        static bool IsUnityEvent(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType)
            {
                if (b.Namespace == "UnityEngine.Events" && b.Name.StartsWith("UnityEvent")) return true;
            }
            return false;
        }

        // Engine and DOTween types copy every field; a script copies only what Unity would serialize.
        static FieldPlan[] PlanFor(Type type)
        {
            if (s_Plans.TryGetValue(type, out var plan)) return plan;
            var list = new List<FieldPlan>();
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool engine = HasNamespace(t, "UnityEngine") || HasNamespace(t, "DG");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var p = new FieldPlan { Field = f, EngineRules = engine };
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) p.Skip = true;
                    else if (IsUnityEvent(f.FieldType)) p.IsUnityEvent = true;
                    else if (!engine)
                    {
                        p.Skip = !((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && !f.IsInitOnly && !f.IsLiteral && IsSerializableType(f.FieldType));
                    }
                    list.Add(p);
                }
            }
            return s_Plans[type] = list.ToArray();
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t == typeof(object)) return false;
            if (HasNamespace(t, "System")) return false;
            return HasNamespace(t, "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            if (from is Transform ft && to is Transform tt)
            {
                tt.m_LocalPosition = ft.m_LocalPosition;
                tt.m_LocalRotation = ft.m_LocalRotation;
                tt.m_LocalScale = ft.m_LocalScale;
            }
            if (from is Behaviour fb && to is Behaviour tb) tb.m_Enabled = fb.m_Enabled;
            foreach (var p in PlanFor(from.GetType()))
            {
                if (p.Skip) continue;
                if (!p.IsUnityEvent)
                {
                    p.Field.SetValue(to, CopyValue(p.Field.GetValue(from), map, p.EngineRules, depth));
                }
                else if (p.Field.GetValue(to) == null && !p.Field.FieldType.IsAbstract)
                {
                    // Listeners added by code are not serialized: the copy gets an empty event.
                    try
                    {
                        p.Field.SetValue(to, Activator.CreateInstance(p.Field.FieldType));
                    }
                    catch (MissingMethodException)
                    {
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || depth > 16) return v;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1), i);
                return na;
            }
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(t);
                    foreach (var item in (IList)v) nl.Add(CopyValue(item, map, engine, depth + 1));
                    return nl;
                }
                if (engine && def == typeof(Dictionary<,>))
                {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry de in (IDictionary)v) nd[de.Key] = CopyValue(de.Value, map, engine, depth + 1);
                    return nd;
                }
                if (engine && (def == typeof(HashSet<>) || def == typeof(Queue<>) || def == typeof(Stack<>))) return Activator.CreateInstance(t, v);
            }
            if (t.IsValueType)
            {
                if (!NeedsDeep(t)) return v;
                object copy = v;
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            bool byValue = HasNamespace(t, "UnityEngine") || !engine && IsSerializableType(t) && !HasNamespace(t, "DG");
            if (!byValue || t.Assembly != typeof(Object).Assembly) return v;
            object clone = Create(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        static bool NeedsDeep(Type t)
        {
            if (s_NeedsDeep.TryGetValue(t, out bool r)) return r;
            s_NeedsDeep[t] = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string)) continue;
                if (!ft.IsValueType || NeedsDeep(ft))
                {
                    r = true;
                    break;
                }
            }
            return s_NeedsDeep[t] = r;
        }
    }

    /// <summary>
    /// In Unity, reading time or deltaTime inside FixedUpdate gives the fixed-step values; here
    /// both always give the values Step set for the whole frame.
    /// </summary>
    public static class Time
    {
        public static float time => (float)Engine.s_Time;
        public static float deltaTime => Engine.s_DeltaTime;
    }

    public static class Input
    {
        static Vector3 s_Position;
        static bool s_HostDown, s_LastDown, s_PressLatched, s_Held, s_Pressed;

        public static Vector3 mousePosition => s_Position;

        // Host hook (no Unity name): where the pointer is and whether the primary button is held.
        // A press between two frames shows in the next frame even if released again before it.
        public static void SetMouse(Vector3 position, bool down)
        {
            s_Position = position;
            if (down && !s_HostDown) s_PressLatched = true;
            s_HostDown = down;
        }

        internal static void BeginFrame()
        {
            s_Held = s_HostDown;
            s_Pressed = s_PressLatched || (s_HostDown && !s_LastDown);
            s_PressLatched = false;
            s_LastDown = s_HostDown;
        }

        internal static void ResetState()
        {
            s_Position = Vector3.zero;
            s_HostDown = s_LastDown = s_PressLatched = s_Held = s_Pressed = false;
        }

        /// <summary>
        /// Only button 0 is tracked, so any other button reads false here, whereas Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Pressed;
    }

    /// <summary>
    /// Fixed at 1080 by 1920, whereas Unity reports the actual screen or window size.
    /// </summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
