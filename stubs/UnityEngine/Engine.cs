// Stand-in for the game engine's player loop. Not an engine API: the host (example/) calls NewScene,
// Frame and Broadcast. One frame: time moves on 1/60 s, physics contacts, mouse messages, Start and
// Update, due Invokes, coroutines, OnGUI, end-of-frame coroutines, delayed Destroy, input clean-up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame moves time on by exactly this step, unlike Unity, where Time.deltaTime
        /// follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static List<Action> later = new List<Action>();
        static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>A new scene starts like a new run: every static field of the stand-ins and of the
        /// scripts goes back to its declared value (the engine's domain reload), the world is empty.</summary>
        public static void NewScene()
        {
            PlayerPrefs.Save();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var stubs = typeof(Engine).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool own = asm == stubs;
                if (!own && !asm.GetReferencedAssemblies().Any(a => a.Name == stubs.GetName().Name)) continue;
                foreach (var type in asm.GetTypes())
                {
                    if (type.IsGenericTypeDefinition || type.Name.StartsWith("<")) continue;
                    if (!own && !typeof(MonoBehaviour).IsAssignableFrom(type)) continue;
                    var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
                    if (fields.Count == 0) continue;
                    foreach (var f in fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    if (type.TypeInitializer != null) RerunInitializer(type);
                }
            }
        }

        /// <summary>Runs a type's static initializer again (reflection's Invoke runs it only once).</summary>
        static void RerunInitializer(Type type)
        {
            var rerun = new DynamicMethod("rerun", null, null, type.Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }

        public static void Frame()
        {
            Time.time += FrameTime;
            Time.deltaTime = FrameTime;
            Input.BeginFrame();
            var due = later.ToList();
            later.Clear();
            foreach (var answer in due) answer();
            Physics.Step();
            Input.MouseMessages();
            var live = Behaviours().ToList();
            foreach (var b in live)
                if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start"); }
            // No FixedUpdate or LateUpdate pass runs here, unlike Unity, which calls LateUpdate
            // every frame and FixedUpdate on its fixed time step.
            foreach (var b in live)
                if (b.started && IsLive(b)) Call(b, "Update");
            foreach (var a in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Animation>()).ToList()) a.Advance();
            foreach (var i in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
                if (invokes.Remove(i)) Call(i.owner, i.method);
            foreach (var r in routines.ToList())
            {
                if (r.done || r.endOfFrame) continue;
                if (r.waitingFor != null) { if (r.waitingFor.done) { r.waitingFor = null; Step(r); } }
                else if (r.resumeAt <= Time.time + 1e-5f) Step(r);
            }
            // OnGUI runs once per frame here, while Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (var b in Behaviours().Where(b => b.started && IsLive(b)).ToList()) Call(b, "OnGUI");
            foreach (var r in routines.Where(r => r.endOfFrame).ToList()) { r.endOfFrame = false; Step(r); }
            routines.RemoveAll(r => r.done);
            foreach (var d in destroys.Where(d => d.due <= Time.time + 1e-5f).ToList()) { destroys.Remove(d); Remove(d.obj); }
            Input.EndFrame();
            PlayerPrefs.Save();
        }

        /// <summary>Sends a message to every active script, as the engine does for OnApplicationPause.</summary>
        public static void Broadcast(string methodName, object value)
        {
            foreach (var b in Behaviours().Where(IsLive).ToList()) Call(b, methodName, value);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>());
        static bool IsLive(MonoBehaviour b) => b.gameObject.activeInHierarchy && objects.Contains(b.gameObject);

        public static string PathOf(GameObject o) => o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a message on one script if it has it; true when it did.</summary>
        internal static bool Call(MonoBehaviour target, string name, object value = null, bool hasValue = false)
        {
            var ms = Methods(target.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasValue || value != null ? 1 : 0)) ?? ms.FirstOrDefault();
            if (m == null) return false;
            var args = m.GetParameters().Length == 0 ? null : new[] { Convert(value, m.GetParameters()[0].ParameterType) };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator e && target.gameObject.activeInHierarchy) StartCoroutine(target, e);
            }
            catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + " (" + target.GetType().Name + "." + name + ")\n" + ex.InnerException.StackTrace); }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        internal static void Send(GameObject target, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) any |= Call(b, name, value, hasValue);
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver! (" + target.name + ")");
        }

        internal static void Message(GameObject target, string name, object value)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().Where(IsLive).ToList()) Call(b, name, value);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Coroutine { routine = routine, owner = owner };
            Step(r);
            if (!r.done) routines.Add(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            if (!r.owner.gameObject.activeInHierarchy || !objects.Contains(r.owner.gameObject)) { r.done = true; return; }
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace); more = false; }
            if (!more) { r.done = true; return; }
            switch (r.routine.Current)
            {
                case WaitForSeconds w: r.resumeAt = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: r.endOfFrame = true; break;
                case Coroutine c: r.waitingFor = c; break;
                case IEnumerator e: r.waitingFor = StartCoroutine(r.owner, e); break;
                default: r.resumeAt = Time.time + FrameTime / 2; break;
            }
        }

        /// <summary>For the service stand-ins: an answer that comes on the next frame.</summary>
        internal static void Later(Action answer) => later.Add(answer);

        internal static void Destroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void Remove(Object obj)
        {
            // No OnDestroy message is sent to the removed scripts, unlike Unity, which calls it
            // when an object or component is destroyed.
            if (obj is GameObject go) objects.Remove(go);
            else if (obj is Component c) c.gameObject.components.Remove(c);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A writable field here; in Unity, Time.time and Time.deltaTime are read-only properties.
        /// </summary>
        public static float time;
        public static float deltaTime;
    }
}
