// Stand-in for Unity's player loop, UnityEngine.Input and UnityEngine.Time (not the real engine). The host
// builds the scene while PlayerLoop.loading is true, calls Begin() (Awake/OnEnable), then Step()/Run() advance
// frames of 1/30 s: Start, Update, Invokes, coroutines, tweens, deferred Destroy. Input is fed by the host
// (PressMouse/ReleaseMouse/PressKey) and lasts one Step. Exceptions from scripts are printed and collected in
// Errors, and the loop goes on, as Unity logs them and goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // ---- host side ----
        public static bool loading = true;
        public static float time;
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static Action<string> OnMessage;

        // ---- state ----
        internal const float FrameTime = 1f / 30f;
        const float Eps = 1e-4f;
        internal static int frame;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Action NoUpdate = () => { };

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
            public bool repeat;
            public bool cancelled;
        }

        public static void Begin()
        {
            loading = false;
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && !mb.awoken && mb.owner.activeInHierarchy) SendAwakeAndEnable(mb);
        }

        public static void Step()
        {
            frame++;
            time = (float)(frame / 30.0);
            Input.BeginFrame();
            FlushDestroys();

            var snapshot = behaviours.ToArray();
            foreach (var mb in snapshot)
            {
                if (Runnable(mb) && !mb.started)
                {
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
            }
            foreach (var mb in snapshot)
                if (Runnable(mb) && mb.started) CallUpdate(mb);

            RunInvokes();
            RunCoroutines();
            DG.Tweening.TweenManager.Step(FrameTime);
            FlushDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 30.0 - Eps);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Reset()
        {
            foreach (var root in roots.ToArray()) MarkDestroyed(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            DG.Tweening.TweenManager.Clear();
            Input.Clear();
            Messages.Clear();
            Errors.Clear();
            time = 0f;
            frame = 0;
            loading = true;
            PlayerPrefs.Reload();
        }

        // ---- messages and errors ----

        internal static void Record(string message)
        {
            Messages.Add(message);
            OnMessage?.Invoke(message);
        }

        internal static void LogError(string text)
        {
            Console.Error.WriteLine(text);
            Errors.Add(text);
        }

        internal static void ReportException(Exception ex, string where)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            LogError("Exception in " + where + ": " + ex);
        }

        // ---- lifecycle ----

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledValue && mb.owner.activeInHierarchy;
        }

        internal static void SendAwakeAndEnable(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || !mb.owner.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.enabledValue && !mb.enableSent && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.enableSent = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) SendAwakeAndEnable(mb);
            foreach (var child in go.rect.children.ToArray()) Activate(child.owner);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                StopCoroutines(mb);
                SendDisable(mb);
            }
            foreach (var child in go.rect.children.ToArray()) Deactivate(child.owner);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || !mb.owner.activeInHierarchy) return;
            if (mb.enabledValue) SendAwakeAndEnable(mb);
            else SendDisable(mb);
        }

        // OnDisable, once per OnEnable
        static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            CallMessage(mb, "OnDisable");
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methodCache.TryGetValue(type, out var byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return byName[name] = found;
        }

        static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, null);
                // Any message that returns an IEnumerator, Awake included, is started as a
                // coroutine here; Unity runs Start as a coroutine, but Awake cannot act as one.
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception ex)
            {
                ReportException(ex, mb.GetType().Name + "." + name);
            }
        }

        static void CallUpdate(MonoBehaviour mb)
        {
            if (mb.updateCall == null)
            {
                MethodInfo m = FindMethod(mb.GetType(), "Update");
                if (m == null) mb.updateCall = NoUpdate;
                else if (m.ReturnType == typeof(void)) mb.updateCall = (Action)m.CreateDelegate(typeof(Action), mb);
                else mb.updateCall = () => m.Invoke(mb, null);
            }
            if (mb.updateCall == NoUpdate) return;
            try
            {
                mb.updateCall();
            }
            catch (Exception ex)
            {
                ReportException(ex, mb.GetType().Name + ".Update");
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void FlushDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            var due = new List<Object>();
            pendingDestroys.RemoveAll(p =>
            {
                if (p.Value > time + Eps) return false;
                due.Add(p.Key);
                return true;
            });
            if (due.Count == 0) return;
            foreach (var obj in due) DestroyNow(obj);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb) SendDisable(mb);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) CallMessage(mb, "OnDestroy");
                if (go.rect.parentTransform != null) go.rect.parentTransform.children.Remove(go.rect);
                else roots.Remove(go);
                foreach (var g in tree) MarkDestroyed(g);
            }
            else if (obj is Transform)
            {
                LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    SendDisable(mb);
                    if (mb.awoken) CallMessage(mb, "OnDestroy");
                }
                comp.owner.components.Remove(comp);
                comp.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.rect.children) CollectTree(child.owner, into);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.rect.children) MarkDestroyed(child.owner);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive! (" + owner.GetType().Name + ")");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        static void Resume(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception ex)
            {
                co.done = true;
                ReportException(ex, co.owner.GetType().Name + " coroutine " + co.routine.GetType().Name);
                return;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.waitingFor = null;
            // Unity resumes a coroutine that yielded WaitForEndOfFrame at the end of the same
            // frame, not on a later frame as this stub does.
            co.resumeFrame = frame + 1;
            co.resumeTime = float.MinValue;
            if (y is WaitForSeconds w) co.resumeTime = time + w.seconds;
            else if (y is Coroutine c) co.waitingFor = c;
            else if (y is IEnumerator nested) co.waitingFor = StartCoroutine(co.owner, nested);
            // null, WaitForEndOfFrame, WWW (already resolved) and anything else: next frame
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                if (frame < co.resumeFrame || time + Eps < co.resumeTime) continue;
                Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate, bool repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = time + delay, rate = rate, repeat = repeat && rate > 0f });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var e in invokes)
                if (ReferenceEquals(e.owner, owner) && e.method == method) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                int guard = 0;
                while (!e.cancelled && !e.owner.destroyed && e.due <= time + Eps && guard++ < 1000)
                {
                    if (e.repeat) e.due += e.rate;
                    else e.cancelled = true;
                    MethodInfo m = FindMethod(e.owner.GetType(), e.method);
                    if (m == null)
                    {
                        LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                        continue;
                    }
                    try
                    {
                        m.Invoke(e.owner, null);
                    }
                    catch (Exception ex)
                    {
                        ReportException(ex, e.owner.GetType().Name + "." + e.method + " (Invoke)");
                    }
                }
            }
            invokes.RemoveAll(e => e.cancelled || e.owner.destroyed);
        }
    }

    public static partial class Input
    {
        static bool pendingDown, pendingUp, mouseDown, mouseUp;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0, the left button, can report a press or release in this stub; Unity also
        /// reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        // ---- host side ----
        public static void PressMouse(Vector3 screenPos) { mousePosition = screenPos; pendingDown = true; }
        public static void ReleaseMouse(Vector3 screenPos) { mousePosition = screenPos; pendingUp = true; }
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void BeginFrame()
        {
            mouseDown = pendingDown;
            mouseUp = pendingUp;
            pendingDown = pendingUp = false;
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            BeginFrame();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is always 1/30 s, the same step by which PlayerLoop.Step advances time; Unity's
        /// deltaTime is the measured, scaled length of the last frame.
        /// </summary>
        public static float deltaTime { get { return PlayerLoop.FrameTime; } }
    }
}
