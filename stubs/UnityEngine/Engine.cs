// Stand-in for Unity's player loop: lifecycle messages, the frame loop the host drives, coroutines, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, stack = { routine } };
            routines.Add(c);
            Engine.Step(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in routines) if (c.stack.Count > 0 && c.stack[0] == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in routines) if (c.stack.Count > 0 && c.stack[0].GetType().Name.Contains("<" + methodName + ">")) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in routines) c.done = true; }

        public void Invoke(string methodName, float time) => invokes.Add(new Engine.Invocation { name = methodName, at = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Engine.Invocation { name = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.name == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.name == methodName);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal object waiting;
        internal float until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> check;
        public bool isDone => check == null || check();
        /// <summary>
        /// Progress jumps from 0 straight to 1 here, and nothing reads allowSceneActivation. Unity
        /// reports fractional progress and holds a scene load at 0.9 while allowSceneActivation is
        /// false.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>The loop the host drives: one call of Frame() is one rendered frame.</summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by exactly this much, however long it takes to run. Unity
        /// measures the real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        internal static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static float fixedAccumulator;

        /// <summary>Raised each frame after Update and coroutines, before LateUpdate (DOTween's stand-in advances its tweens here).</summary>
        public static event Action AfterUpdate;

        internal class Invocation { public string name; public float at; public float rate; }

        /// <summary>Runs an action at the start of a later frame, on the main loop.</summary>
        public static void NextFrame(Action act) { lock (nextFrame) nextFrame.Add(act); }
        internal static void Later(float seconds, Action act) => timers.Add((Time.time + seconds, act));

        /// <summary>Destroys every object and forgets every timer: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); behaviours.Clear(); awoken.Clear(); started.Clear(); pendingDestroy.Clear();
            timers.Clear(); lock (nextFrame) nextFrame.Clear();
            fixedAccumulator = 0;
            Application.quitRequested = false;
            Time.Reset();
            Physics.contacts.Clear();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Action[] acts;
            lock (nextFrame) { acts = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (var a in acts) a();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
            }

            foreach (var mb in Live()) if (!started.Contains(mb) && awoken.Contains(mb) && mb.enabled) { started.Add(mb); Call(mb, "Start"); }
            Broadcast("Update");
            foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) { timers.Remove(t); t.act(); }
            foreach (var mb in Live()) RunInvokes(mb);
            Resume(c => !(c.waiting is WaitForEndOfFrame));
            AfterUpdate?.Invoke();
            Broadcast("LateUpdate");
            GUI.labels.Clear();
            // OnGUI runs once a frame here. Unity calls it at least twice a frame, once for each
            // GUI event such as layout and repaint.
            Broadcast("OnGUI");
            Resume(c => c.waiting is WaitForEndOfFrame);
            FlushDestroy();
            Input.keysDown.Clear();
        }

        /// <summary>The run ends: the device sends the app to the background, then quits it.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationPause", true);
            // Every object stays alive after these messages. Unity goes on to disable and destroy
            // each object as the player shuts down.
            Broadcast("OnApplicationQuit");
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(mb => !mb.destroyed && mb.gameObject.activeInHierarchy);

        static void Broadcast(string method, object arg = null)
        {
            foreach (var mb in Live())
                if (mb.enabled && started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, method, arg);
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var inv in mb.invokes.ToArray())
            {
                if (inv.at > Time.time || !mb.invokes.Contains(inv)) continue;
                if (inv.rate >= 0) inv.at += Math.Max(inv.rate, 1e-4f); else mb.invokes.Remove(inv);
                Call(mb, inv.name);
            }
        }

        static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var mb in Live())
                foreach (var c in mb.routines.ToArray())
                    if (!c.done && phase(c) && Ready(c)) Step(c);
            foreach (var mb in behaviours) mb.routines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack[c.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { c.done = true; Debug.LogException(e); return; }
                if (!more)
                {
                    c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Add(nested); continue; }
                c.waiting = y;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) c.until = Time.realtimeSinceStartup + r.seconds;
                if (y is Coroutine other && other.done) continue;
                return;
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, as Unity does, private ones too; exceptions are logged, not thrown.</summary>
        public static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (awoken.Add(mb)) Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (nowActive) Activate(mb);
                    else
                    {
                        if (mb.enabled && awoken.Contains(mb)) Call(mb, "OnDisable");
                        mb.routines.ForEach(r => r.done = true);
                    }
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy == nowActive) ActiveChanged(child.gameObject, nowActive);
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                Kill(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.isActiveAndEnabled && awoken.Contains(mb)) Call(mb, "OnDisable");
                    if (awoken.Contains(mb)) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (awoken.Contains(mb)) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            mb.routines.ForEach(r => r.done = true);
            behaviours.Remove(mb); awoken.Remove(mb); started.Remove(mb);
        }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of an assembly, as Unity does when the player starts.</summary>
        public static void RunInitializers(Assembly assembly)
        {
            // Every marked static method runs here in one pass, in the order reflection returns
            // them. Unity's attribute can also name the load stage at which its method runs.
            foreach (var m in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) m.Invoke(null, null);
        }

        /// <summary>Makes a prefab root: an object outside the scene, whose components wake only in clones.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true);

        /// <summary>Destroys every root object that was not marked DontDestroyOnLoad (a single-mode scene load).</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroy && !o.asset).ToList()) DestroyNow(go);
        }
    }
}
