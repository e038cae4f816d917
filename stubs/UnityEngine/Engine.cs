// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine, stand-in only), Time, coroutines,
// yield instructions, Invoke timers, destruction, Instantiate copies and the serializer's field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    // Drives the stand-in engine: tests and the host step frames explicitly.
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static double time, unscaledTime;

        // Exceptions thrown by lifecycle messages, coroutines and invokes (logged, not rethrown, as Unity).
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested;

        // One frame in Unity's order.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            unscaledTime += deltaTime;
            time += Time.deltaTime;
            Input.BeginFrame();
            UnityEngine.SceneManagement.SceneManager.ProcessPending();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.live || mb.started || mb.destroyed) continue;
                mb.started = true;
                IEnumerator routine = Lifecycle.Call(mb, "Start") as IEnumerator;
                if (routine != null && !mb.destroyed) StartCoroutine(mb, routine, "Start");
            }
            // No FixedUpdate is sent in this stub, unlike Unity, which calls it on its fixed
            // physics step. So fixedDeltaTime drives nothing here.
            CallAll("Update");
            ResumeCoroutines(false);
            RunInvokes();
            CallAll("LateUpdate");
            CallAll("OnGUI");
            GUI.EndFrame();
            ResumeCoroutines(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += deltaTime) Step(deltaTime);
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; !condition(); elapsed += deltaTime)
            {
                if (elapsed >= maxSeconds) return false;
                Step(deltaTime);
            }
            return true;
        }

        // Destroys everything at once and clears all engine state, for a fresh start in tests.
        /// <summary>Raised first in Reset, so libraries drop the state a new process would not have.</summary>
        public static event Action Resetting;

        public static void Reset()
        {
            if (Resetting != null) Resetting();
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && (object)go.transform.parentTransform == null) DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            time = unscaledTime = 0;
            Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            Input.Reset();
            PlayerPrefs.DropCache();
            Resources.ClearCache();
            UnityEngine.SceneManagement.SceneManager.Reset();
        }

        /// <summary>
        /// Makes an object the host built inactive a prefab asset: its copies come out active, as a
        /// prefab's do.
        /// </summary>
        public static void MakeAsset(GameObject prefab) { prefab.asset = true; }

        public static void Pause(bool paused) { SendToActive("OnApplicationPause", paused); }
        public static void Focus(bool focused) { SendToActive("OnApplicationFocus", focused); }

        internal static void SendToActive(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && !mb.destroyed) Lifecycle.Call(mb, message, args);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Lifecycle.Call(mb, message);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || (object)owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.root = routine;
            c.methodName = methodName;
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator runs as a sub-coroutine at once.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Finish(c);
                    // As Unity, a coroutine waiting on this one carries on in the same frame.
                    foreach (Coroutine waiter in coroutines.ToArray())
                        if (waiter.waitFor == c && !waiter.done) Advance(waiter);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waitFor = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) c.resumeAt = time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                object w = c.waitFor;
                if ((w is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && !Ready(c)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.yieldFrame >= Time.frameCount) return false;
            object w = c.waitFor;
            if (w is WaitForSeconds) return time >= c.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        // Invoke timers (scaled time); they stop when their behaviour is destroyed.

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (Lifecycle.FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = time + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (time < e.at) continue;
                if (e.rate < 0f) invokes.Remove(e);
                else e.at = e.rate > 0f ? e.at + e.rate : time + 1e-9;
                Lifecycle.Call(e.owner, e.method);
            }
        }

        // Destruction

        static void ProcessDestroyQueue()
        {
            while (true)
            {
                int i = destroyQueue.FindIndex(p => p.Value <= time);
                if (i < 0) break;
                Object obj = destroyQueue[i].Key;
                destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj)) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Lifecycle.SetTreeActive(go, false);
                CallOnDestroy(go);
                MarkDestroyed(go);
                Transform p = go.transform.parentTransform;
                if ((object)p != null) p.children.Remove(go.transform);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    mb.Disable();
                    if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
                    Forget(mb);
                }
                comp.destroyed = true;
                if ((object)comp.gameObject != null) comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) Lifecycle.Call(mb, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour) Forget((MonoBehaviour)c);
            }
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            mb.live = false;
            StopCoroutines(mb, c => true);
            invokes.RemoveAll(i => i.owner == (object)mb);
            behaviours.Remove(mb);
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public double at;
        public float rate;
    }

    public static class Time
    {
        static float scale = 1f;

        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Here this is the stepped unscaled game time, unlike Unity, which returns real wall-clock
        /// time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        /// <summary>
        /// Here this never resets on a scene load, unlike Unity, which counts from the last level
        /// load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return (float)Engine.time; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Here this is the raw deltaTime, unlike Unity, which returns a smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // As in Unity, runs as a nested enumerator: waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.unscaledTime + seconds;
                if (Engine.unscaledTime < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool finished;
        Action<AsyncOperation> completedHandlers;

        public bool isDone { get { return finished; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (finished) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            finished = true;
            progress = 1f;
            if (completedHandlers != null) completedHandlers(this);
        }
    }

    // What Unity's serializer leaves in a component's fields when a scene or prefab creates it.
    internal static class SerializedFields
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static bool IsPlainSerializable(Type t)
        {
            if (!t.IsClass || t.IsAbstract || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // Fills the serialized fields of the object's own (non-engine) classes that are still null.
        internal static void Fill(object target)
        {
            Component owner = target as Component;
            for (Type t = target.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    object v = DefaultFor(f.FieldType, owner, f.Name);
                    if (v != null) f.SetValue(target, v);
                }
        }

        static object DefaultFor(Type ft, Component owner, string fieldName)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (ft == typeof(GameObject))
                return (object)owner == null ? null : Placeholder(owner, fieldName, null);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if ((object)owner == null || !IsEngineType(ft) || ft.IsAbstract) return null;
                if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
                GameObject p = Placeholder(owner, fieldName, ft);
                return typeof(Transform).IsAssignableFrom(ft) ? p.transform : p.GetComponent(ft);
            }
            bool isEvent = typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters;
            if (!isEvent && !IsPlainSerializable(ft)) return null;
            object o = Activator.CreateInstance(ft, true);
            if (!isEvent) Fill(o);
            return o;
        }

        static GameObject Placeholder(Component owner, string fieldName, Type component)
        {
            GameObject p = new GameObject(fieldName);
            p.transform.SetParent(owner.transform, false);
            if (component != null && !typeof(Transform).IsAssignableFrom(component)) p.AddComponent(component);
            return p;
        }
    }

    // Instantiate: copies a hierarchy; references inside it are pointed at the copies.
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (original is Component) src = ((Component)original).gameObject;
            if ((object)src == null)
            {
                // An asset: a new object with the serialized data copied (arrays and lists are new).
                Object copyObj = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                if (original is ScriptableObject) copyObj = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copyObj, new Dictionary<Object, Object>());
                copyObj.name = original.name + "(Clone)";
                copyObj.destroyed = false;
                if (copyObj is ScriptableObject) { Lifecycle.Call(copyObj, "Awake"); Lifecycle.Call(copyObj, "OnEnable"); }
                return copyObj;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.activeFlag = false;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);

            Transform t = copy.transform;
            if (parent == null) parent = null; // a destroyed parent counts as none
            if ((object)parent != null) t.SetParent(parent, worldSpace);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            copy.activeFlag = src.activeFlag || src.asset;
            if (copy.activeInHierarchy) Lifecycle.SetTreeActive(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.activeFlag = src.activeFlag;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            RectTransform a = (RectTransform)src.transform, b = (RectTransform)dst.transform;
            b.anchoredPosition3D = a.anchoredPosition3D;
            b.localRotation = a.localRotation;
            b.localScale = a.localScale;
            b.anchorMin = a.anchorMin;
            b.anchorMax = a.anchorMax;
            b.pivot = a.pivot;
            b.sizeDelta = a.sizeDelta;
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = dst.CreateComponent(c.GetType());
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        // Engine classes keep all their state; the game's classes get what Unity serializes (the rest keeps
        // its field initializers, as in Unity). Delegates (runtime listeners) are not copied.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = SerializedFields.IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !SerializedFields.IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
            Behaviour b = src as Behaviour;
            if (b != null) ((Behaviour)dst).SetEnabledSilently(b.enabled);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (uo != null) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || depth > 8) return v;
            if (v is UnityEventBase) return Activator.CreateInstance(t, true);
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) n.Add(CopyValue(item, map, depth + 1));
                return n;
            }
            if (!SerializedFields.IsPlainSerializable(t)) return v;
            object copy = Activator.CreateInstance(t, true);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                    if (SerializedFields.IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
