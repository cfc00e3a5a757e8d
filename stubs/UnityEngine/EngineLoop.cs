// Stand-in for the Unity player loop: working replacement. Keeps the live objects, runs frames (Start, FixedUpdate,
// Update, coroutines and Invoke, OnFrame, LateUpdate, end-of-frame coroutines, deferred Destroy, scene loads), sends
// the MonoBehaviour messages by reflection (private ones too), and fills unset serialized references with placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Frame adds this fixed step (times Time.timeScale) to game time however much real
        /// time has passed, where Unity measures deltaTime from the clock; at 1/30, Run(1f) takes
        /// 30 frames.
        /// </summary>
        public static float FrameStep = 1f / 30f;
        public static event Action OnFrame;
        public static event Action OnReset;
        public static Func<string, bool> SceneBuilder;
        public static Func<string, Type, Object> ResourceProvider;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static int componentCounter, buildDepth;
        static string pendingScene;
        static double fixedAccumulator;
        static bool inEndOfFrame, quitSent;
        internal static string activeSceneName = "";
        const double Eps = 1e-6;

        sealed class PendingInvoke { public MonoBehaviour owner; public string method; public double due; public long seq; }
        static long invokeSeq;

        // ---------------- registry ----------------
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void RegisterComponent(Component c)
        {
            c.order = ++componentCounter;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }
        internal static List<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToList(); }
        internal static int RootIndex(GameObject go) { return SceneObjects().Where(g => g.transform.parent == null).ToList().IndexOf(go); }

        static readonly Dictionary<Type, bool> rectCache = new Dictionary<Type, bool>();
        /// <summary>UI types live on a RectTransform: the uGUI/TMP/EventSystems namespaces, Canvas(Group), or [RequireComponent(typeof(RectTransform))].</summary>
        internal static bool NeedsRectTransform(Type type)
        {
            bool r;
            if (rectCache.TryGetValue(type, out r)) return r;
            for (Type t = type; t != null && !r; t = t.BaseType)
            {
                string ns = t.Namespace ?? "";
                // Unlike Unity, which adds a RectTransform only where a component requires one,
                // here the namespace alone is enough to count a type as UI.
                if (ns.StartsWith("UnityEngine.UI") || ns == "UnityEngine.EventSystems" || ns.StartsWith("TMPro") || ns.StartsWith("EnhancedUI")
                    || (ns == "UnityEngine" && (t.Name == "Canvas" || t.Name == "CanvasGroup" || t.Name == "CanvasRenderer")))
                    r = true;
                foreach (Type req in RequiredTypes(t))
                    if (typeof(RectTransform).IsAssignableFrom(req)) r = true;
            }
            return rectCache[type] = r;
        }
        static IEnumerable<Type> RequiredTypes(Type t)
        {
            return t.GetCustomAttributesData().Where(a => a.AttributeType.Name.StartsWith("RequireComponent"))
                .SelectMany(a => a.ConstructorArguments).Select(a => a.Value as Type).Where(x => x != null);
        }
        internal static void AddRequired(GameObject go, Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (Type req in RequiredTypes(t))
                    if (!typeof(Transform).IsAssignableFrom(req) && !req.IsAbstract && go.GetComponent(req) == null) go.AddComponent(req);
        }

        // ---------------- messages ----------------
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messageCache.TryGetValue(type, out byName)) messageCache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (byName.TryGetValue(name, out m)) return m;
            // Only parameterless methods are found, so messages that Unity sends with an argument,
            // such as OnApplicationPause(bool) or OnCollisionEnter(Collision), are never called
            // here.
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return byName[name] = m;
        }

        /// <summary>Calls a parameterless message by name; an exception is logged (as Unity does) and the loop goes on.</summary>
        internal static void Send(Object target, string name)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c is MonoBehaviour mb) Refresh(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants().ToList())
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        /// <summary>Brings a behaviour's messages in line with its state: Awake on first activation, OnEnable/OnDisable on
        /// each change; a deactivated object's coroutines stop. Between BeginSceneBuild and EndSceneBuild the first Awake
        /// and OnEnable wait for EndSceneBuild.</summary>
        static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.gameObjectField;
            if (mb.destroyed || go == null || go.isAsset) return;
            if (!go.activeInHierarchy) StopCoroutines(mb);
            if (!mb.awoken)
            {
                if (buildDepth > 0 || !go.activeInHierarchy) return;
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool on = mb.enabled && go.activeInHierarchy;
            if (on && !mb.enableSent) { mb.enableSent = true; Send(mb, "OnEnable"); }
            else if (!on && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
        }

        public static void BeginSceneBuild() { buildDepth++; }

        public static void EndSceneBuild()
        {
            if (buildDepth == 0 || --buildDepth > 0) return;
            // All pending Awake calls run before any OnEnable, whereas Unity runs each behaviour's
            // OnEnable straight after its own Awake; an OnEnable here can therefore find every
            // other scene behaviour already awake, which Unity does not ensure.
            List<MonoBehaviour> list = behaviours.ToList();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && !mb.awoken && !mb.gameObjectField.isAsset && mb.gameObjectField.activeInHierarchy)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.awoken && !mb.enableSent && !mb.gameObjectField.isAsset && mb.isActiveAndEnabled)
                {
                    mb.enableSent = true;
                    Send(mb, "OnEnable");
                }
        }

        // ---------------- frames ----------------
        public static void Frame()
        {
            Time.frameCount++;
            float dt = FrameStep * Time.timeScale;
            Time.timeD += dt;
            Time.unscaledD += FrameStep;
            Time.deltaTime = dt;
            Time.unscaledDeltaTime = FrameStep;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.started && mb.awoken && !mb.destroyed && !mb.gameObjectField.isAsset && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            fixedAccumulator += dt;
            if (fixedAccumulator >= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.timeD is not advanced between these calls, so every FixedUpdate of one
                // frame sees the same game time, while in Unity each fixed step has its own
                // Time.fixedTime; with a fixedDeltaTime of 0.02, the 1/30 step gives one or two
                // calls per frame (0.033 gives one and leaves 0.013, then 0.047 gives two).
                while (fixedAccumulator >= Time.fixedDeltaTime - Eps)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                }
                Time.deltaTime = dt;
            }
            CallAll("Update");
            StepCoroutines();
            RunInvokes();
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            CallAll("LateUpdate");
            inEndOfFrame = true;
            try { StepCoroutines(); } finally { inEndOfFrame = false; }
            ProcessDestroys();
            if (pendingScene != null) LoadPendingScene();
            // Unlike Unity, quitting does not end the loop: OnApplicationQuit goes out once, and
            // later Frame calls still run every other step.
            if (Application.quitRequested && !quitSent)
            {
                quitSent = true;
                foreach (MonoBehaviour mb in behaviours.ToList())
                    if (!mb.destroyed && mb.awoken && !mb.gameObjectField.isAsset && mb.gameObjectField.activeInHierarchy) Send(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Flush();
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && !mb.gameObjectField.isAsset && mb.isActiveAndEnabled && FindMessage(mb.GetType(), message) != null)
                    Send(mb, message);
        }

        /// <summary>Frames until that much game time has passed (while time is paused, that much frame time).</summary>
        public static void Run(float seconds)
        {
            double start = Time.timeD, ustart = Time.unscaledD;
            while (Time.timeD - start < seconds - Eps && (Time.timeScale > 0f || Time.unscaledD - ustart < seconds - Eps))
                Frame();
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (owner.destroyed || owner.gameObjectField == null || !owner.gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Add(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static readonly Dictionary<Type, PropertyInfo> pollCache = new Dictionary<Type, PropertyInfo>();
        /// <summary>A yielded object that is polled: a bool keepWaiting (wait while true) or isDone (wait until true) property.</summary>
        static PropertyInfo PollProperty(Type t)
        {
            PropertyInfo p;
            if (!pollCache.TryGetValue(t, out p))
            {
                p = t.GetProperty("keepWaiting", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (p != null && p.PropertyType != typeof(bool)) p = null;
                pollCache[t] = p;
            }
            return p;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) { co.done = true; ResumeWaiters(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine) && PollProperty(y.GetType()) == null)
                {
                    co.stack.Add(nested);
                    continue;
                }
                co.waitingOn = y;
                co.yieldFrame = Time.frameCount;
                co.yieldedAtEndOfFrame = inEndOfFrame;
                if (y is WaitForSeconds w) co.resumeTime = Time.timeD + w.seconds;
                return;
            }
        }

        /// <summary>A coroutine that yielded another one goes on as soon as that one ends.</summary>
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine w in coroutines.ToList())
                if (!w.done && w.waitingOn == finished && !w.owner.destroyed && w.owner.gameObjectField.activeInHierarchy)
                {
                    w.waitingOn = null;
                    Advance(w);
                }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame)
                return inEndOfFrame && !(co.yieldFrame == Time.frameCount && co.yieldedAtEndOfFrame);
            if (inEndOfFrame || co.yieldFrame >= Time.frameCount) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.timeD + Eps >= co.resumeTime;
            if (w is Coroutine c) return c.done;
            PropertyInfo p = PollProperty(w.GetType());
            if (p != null)
            {
                bool v = (bool)p.GetValue(w);
                return p.Name == "keepWaiting" ? !v : v;
            }
            return true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                MonoBehaviour o = co.owner;
                if (o.destroyed || !o.gameObjectField.activeInHierarchy) { co.done = true; continue; }
                if (!Ready(co)) continue;
                co.waitingOn = null;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && ((handle != null && co == (object)handle) || (routine != null && co.root == routine)))
                    co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        // ---------------- Invoke ----------------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            if (FindInvokeTarget(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.timeD + time, seq = ++invokeSeq });
        }

        static MethodInfo FindInvokeTarget(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.Where(i => i.due <= Time.timeD + Eps).OrderBy(i => i.due).ThenBy(i => i.seq).ToList())
            {
                if (!invokes.Contains(inv)) continue; // cancelled by an earlier one
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                invokes.Remove(inv);
                try { FindInvokeTarget(inv.owner.GetType(), inv.method).Invoke(inv.owner, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
        }

        // ---------------- Destroy ----------------
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.Value <= Time.timeD + Eps).ToList();
            if (due.Count == 0) return;
            destroyQueue.RemoveAll(d => d.Value <= Time.timeD + Eps);
            foreach (var d in due) DestroyNow(d.Key);
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy of the behaviours that woke; the object then counts as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = go.SelfAndDescendants().ToList();
                List<MonoBehaviour> mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed).ToList();
                foreach (MonoBehaviour mb in mbs)
                    if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in mbs)
                {
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                go.transform.SetParentInternal(null, false);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObjectField?.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) { Send(obj, "OnDisable"); Send(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
        }

        // ---------------- scenes ----------------
        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            // The current scene's roots are destroyed and the name is recorded before SceneBuilder
            // is asked, so a name the host does not build leaves an empty scene under that name,
            // whereas Unity refuses an unknown scene and keeps the current one.
            foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroy))
                DestroyNow(root);
            activeSceneName = name;
            bool built;
            try { built = SceneBuilder != null && SceneBuilder(name); }
            catch (Exception e) { Debug.LogException(e); buildDepth = 0; built = true; }
            if (!built) Debug.Log("Scene '" + name + "' is not in the host's scene table");
        }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            foreach (Type t in components)
                if (t != null) go.AddComponent(t);
            return go;
        }

        /// <summary>For tests: destroys everything without messages, time back to 0, then raises OnReset.</summary>
        public static void Reset()
        {
            PlayerPrefs.Flush();
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            pendingScene = null; buildDepth = 0; activeSceneName = ""; fixedAccumulator = 0; quitSent = false;
            Time.timeD = 0; Time.unscaledD = 0; Time.frameCount = 0; Time.deltaTime = 0; Time.unscaledDeltaTime = 0; Time.timeScale = 1f;
            Application.quitRequested = false;
            placeholderComponents.Clear();
            PlayerPrefs.Unload();
            Resources.Clear();
            OnReset?.Invoke();
        }

        // ---------------- placeholders ----------------
        const int MaxPlaceholderDepth = 4;

        /// <summary>A field Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            // Auto-property backing fields (names containing '<') are skipped even when marked
            // [field: SerializeField], which Unity does serialize.
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.IndexOf('<') >= 0) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Gives every unset serialized reference of the components under root a blank placeholder: a new
        /// object with a component of the field's type, or the scene's own instance where it holds just one of that project type.
        /// As Unity's loading does, null strings, arrays and lists of serialized fields become empty and null
        /// [Serializable] class fields get an instance.</summary>
        public static void FillPlaceholders(GameObject root)
        {
            BeginSceneBuild();
            try
            {
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    if (!(c is Transform)) FillFields(c, c.gameObject, 0, true);
            }
            finally { EndSceneBuild(); }
        }

        /// <summary>Unity's loading rule without placeholders: no null strings, arrays, lists or [Serializable] objects.</summary>
        internal static void FillEmpty(object target) { FillFields(target, null, 0, false); }

        /// <summary>Set by the host: what an unset serialized field of a component is given instead of a blank
        /// placeholder (the prefab or the array that the scene's file would hold), or null for a blank.</summary>
        public static Func<Component, FieldInfo, object> PlaceholderProvider;
        /// <summary>The provider's answer for a field the scene's file leaves as None (it stays null).</summary>
        public static readonly object LeaveUnset = new object();

        static void FillFields(object target, GameObject owner, int depth, bool placeholders)
        {
            // Unity's serializer goes down 10 levels of nested [Serializable] classes; here one
            // nested more than four levels deep stays null, since Fill only creates it while depth
            // is below 4.
            if (depth > MaxPlaceholderDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()).ToList())
            {
                object v = f.GetValue(target);
                if (placeholders && PlaceholderProvider != null && target is Component tc
                    && (v == null || (v is Array a && a.Length == 0)))
                {
                    object given = PlaceholderProvider(tc, f);
                    if (given == LeaveUnset) continue;
                    if (given != null) { f.SetValue(target, given); continue; }
                }
                object n = Fill(v, f.FieldType, f.Name, owner, depth, placeholders);
                if (!ReferenceEquals(n, v) || (f.FieldType.IsValueType && IsSerializableClass(f.FieldType))) f.SetValue(target, n);
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System") && !(t.IsValueType && IsStubType(t));
        }

        static bool IsSerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t) || (t.IsValueType && IsStubType(t));
        }

        static object Fill(object v, Type ft, string name, GameObject owner, int depth, bool placeholders)
        {
            if (typeof(Object).IsAssignableFrom(ft))
                return v != null || !placeholders ? v : MakePlaceholder(ft, name, owner, depth);
            if (ft == typeof(string)) return v ?? "";
            Type et = ft.IsArray ? ft.GetElementType()
                : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (et != null && IsSerializableElement(et))
            {
                if (v == null) return ft.IsArray ? (object)Array.CreateInstance(et, 0) : Activator.CreateInstance(ft);
                if (!typeof(Object).IsAssignableFrom(et) && !IsSerializableClass(et)) return v;
                var list = (IList)v;
                for (int i = 0; i < list.Count; i++)
                {
                    object e = list[i];
                    object ne = Fill(e, et, name + "[" + i + "]", owner, depth, placeholders);
                    if (!ReferenceEquals(ne, e) || (et.IsValueType && IsSerializableClass(et))) list[i] = ne;
                }
                return v;
            }
            if (IsSerializableClass(ft) && depth < MaxPlaceholderDepth)
            {
                if (v == null)
                {
                    try { v = Activator.CreateInstance(ft, true); } catch (MissingMethodException) { return null; }
                }
                FillFields(v, owner, depth + 1, placeholders);
                return v;
            }
            return v;
        }

        static readonly HashSet<Component> placeholderComponents = new HashSet<Component>(ReferenceEqualityComparer.Instance);

        /// <summary>A type that keeps its instance in a static field of its own type (the code's `public static X core;`).</summary>
        static bool IsSingleton(Type t)
        {
            for (Type b = t; b != null && !IsStubType(b); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!IsStubType(f.FieldType) && f.FieldType.IsAssignableFrom(t)) return true;
            return false;
        }

        static GameObject PlaceholderObject(string name, GameObject owner, bool rect)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.dontDestroy = owner != null && owner.dontDestroy;
            if (owner != null && owner.isAsset) go.transform.SetParentInternal(owner.transform, false); // inside the prefab, cloned with it
            return go;
        }

        static Object MakePlaceholder(Type ft, string name, GameObject owner, int depth)
        {
            if (ft.IsAbstract || ft.IsInterface || depth > MaxPlaceholderDepth) return null;
            if (ft == typeof(GameObject) || ft == typeof(Object)) return PlaceholderObject(name, owner, false);
            if (typeof(Transform).IsAssignableFrom(ft)) return PlaceholderObject(name, owner, ft == typeof(RectTransform)).transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (!IsStubType(ft))
                {
                    // the scene's own instance when it holds one; a placeholder is shared only for a singleton type
                    List<Component> live = SceneObjects().SelectMany(g => g.components).Where(c => !c.destroyed && c.GetType() == ft).ToList();
                    if (live.Count == 1 && (!placeholderComponents.Contains(live[0]) || IsSingleton(ft))) return live[0];
                }
                GameObject go = PlaceholderObject(name, owner, NeedsRectTransform(ft));
                Component c = go.AddComponent(ft);
                if (c != null) { placeholderComponents.Add(c); FillFields(c, go, depth + 1, true); }
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                // the loaded asset of that type where there is exactly one (a blank one would take over its static core)
                List<Object> loaded = Resources.Loaded().Where(o => o.GetType() == ft).ToList();
                if (loaded.Count == 1) return loaded[0];
                var so = (ScriptableObject)Activator.CreateInstance(ft, true);
                so.name = name;
                FillFields(so, owner, depth + 1, true);
                so.RunCreateMessages();
                return so;
            }
            try
            {
                var o = (Object)Activator.CreateInstance(ft, true);
                o.name = name;
                return o;
            }
            catch (MissingMethodException) { return null; }
        }
    }
}
