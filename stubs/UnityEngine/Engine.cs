// Stand-in for the Unity player itself (UnityEngine): the scene, the frame loop, the script messages
// (found by name, private ones too), prefab assets and Instantiate cloning, coroutines and Invoke
// timers, Time and Application. `Engine` is not Unity API: it is the hook the host and the tests
// drive (see the plan). Application.CaptureScreenshot writes a blank placeholder image.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FixedStep = 0.02f;               // one frame = one fixed step
        public static Action<string> SceneBuilder;            // host: builds the named scene
        public static Application.LogCallback LogListener;    // host: every log line, whatever the game registered
        public static bool QuitRequested { get; internal set; }

        internal static double now;
        internal static long frame;
        internal static string pendingLevel;
        internal static GameObject constructingOwner;
        private static int assetDepth;
        private static bool loading;

        private static readonly List<GameObject> objects = new List<GameObject>();   // scene, creation order
        private static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>(); // scene, creation order
        private static readonly List<Object> marked = new List<Object>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        private sealed class Invocation
        {
            public MonoBehaviour target;
            public string name;
            public double due;
            public float rate;    // < 0: once
            public bool cancelled;
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.FindAll(g => !g.destroyed); }
        }

        // using (Engine.Assets()) { ... }: GameObjects made inside are prefabs, outside the scene.
        public static IDisposable Assets()
        {
            assetDepth++;
            return new AssetScope();
        }

        private sealed class AssetScope : IDisposable
        {
            private bool closed;
            public void Dispose() { if (!closed) { closed = true; assetDepth--; } }
        }

        public static void LoadScene(string name)
        {
            DestroyScene();
            loading = true;
            try
            {
                if (SceneBuilder != null) SceneBuilder(name);
            }
            finally
            {
                loading = false;
            }
            foreach (Component c in components.ToArray()) Refresh(c);
        }

        public static void Frame()
        {
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            frame++;
            // Every frame here lasts exactly FixedStep times timeScale, which is 0.02 s at scale
            // 1; in Unity, deltaTime follows the real frame time.
            Time.deltaTime = FixedStep * Time.timeScale;
            now += Time.deltaTime;

            StartPass();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once per frame here. Unity runs
                // them as many times as whole fixed steps fit into the elapsed time, which may be
                // none or several.
                Pass("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
                Physics.Contacts();
            }
            Pass("Update");
            RunInvokes();
            RunCoroutines();
            Pass("LateUpdate");
            foreach (Event e in GUIFrame.Events())
            {
                GUIFrame.BeginPass(e);
                Pass("OnGUI");
                GUIFrame.EndPass();
            }
            GUIFrame.EndFrame();
            DestroyMarked();
            Input.EndFrame();
        }

        public static void Reset()
        {
            DestroyScene();
            // Assets stay alive, as in Unity, for the statics of the game that still hold them.
            assets.Clear();
            assetDepth = 0;
            loading = false;
            now = 0;
            frame = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            pendingLevel = null;
            QuitRequested = false;
            invokes.Clear();
            coroutines.Clear();
            Physics.ResetContacts();
            Input.Reset();
            GUIFrame.Reset();
            Screen.Reset();
        }

        // ---- scene bookkeeping ----

        internal static void Register(GameObject g)
        {
            g.isAsset = assetDepth > 0;
            if (g.isAsset) assets.Add(g);
            else objects.Add(g);
        }

        internal static Component Create(GameObject go, Type type)
        {
            GameObject previous = constructingOwner;
            constructingOwner = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                constructingOwner = previous;
            }
            c._gameObject = go;
            go.components.Add(c);
            if (!go.isAsset) components.Add(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component that can be added");
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && !r.type.IsAbstract && go.GetComponent(r.type) == null) AddComponent(go, r.type);
            Component c = Create(go, type);
            Refresh(c);
            return c;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(root.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t._gameObject);
            foreach (Transform child in t._children) Collect(child, list);
        }

        // Brings the messages of one component in line with its state: Awake once, OnEnable when it
        // is enabled on an active object, OnDisable when that stops. Nothing for assets or while a
        // scene is being built (LoadScene does it afterwards).
        internal static void Refresh(Component c)
        {
            GameObject g = c._gameObject;
            if ((object)g == null || g.isAsset || g.destroyed || c.destroyed || loading) return;
            if (g.activeInHierarchy) Wake(c);
            else Sleep(c);
        }

        internal static void Refresh(GameObject root)
        {
            if (root.isAsset || root.destroyed || loading) return;
            foreach (GameObject g in Subtree(root))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (g.activeInHierarchy) Wake(c);
                    else
                    {
                        Sleep(c);
                        StopCoroutines(c);
                    }
                }
            }
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !c._gameObject.activeInHierarchy) return;
            }
            bool enabled = !(c is Behaviour b) || b._enabled;
            if (enabled && !c.live)
            {
                c.live = true;
                Call(c, "OnEnable");
            }
            else if (!enabled) Sleep(c);
        }

        private static void Sleep(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Call(c, "OnDisable");
        }

        // ---- messages ----

        private sealed class Handler
        {
            public MethodInfo method;
            public Type parameter;   // null: no parameter
        }

        private static readonly Dictionary<Type, Dictionary<string, Handler[]>> handlers =
            new Dictionary<Type, Dictionary<string, Handler[]>>();

        // Methods of that name with at most one parameter, most-derived class first; the engine's own
        // classes are not searched.
        private static Handler[] Candidates(Type type, string name)
        {
            Dictionary<string, Handler[]> byName;
            if (!handlers.TryGetValue(type, out byName)) handlers[type] = byName = new Dictionary<string, Handler[]>();
            Handler[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<Handler> list = new List<Handler>();
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                       BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length <= 1) list.Add(new Handler { method = m, parameter = ps.Length == 0 ? null : ps[0].ParameterType });
                }
            return byName[name] = list.ToArray();
        }

        // The first candidate that takes no parameter or one that fits arg.
        private static Handler Find(Type type, string name, bool hasArg, object arg)
        {
            foreach (Handler h in Candidates(type, name))
            {
                if (h.parameter == null) return h;
                if (hasArg && (arg == null ? !h.parameter.IsValueType : h.parameter.IsInstanceOfType(arg))) return h;
            }
            return null;
        }

        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            Handler h = Find(c.GetType(), name, hasArg, arg);
            if (h == null) return false;
            Run(c, h, arg);
            return true;
        }

        private static object Run(Component c, Handler h, object arg)
        {
            try
            {
                return h.method.Invoke(c, h.parameter == null ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            Debug.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Error);
        }

        internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            if (!g.destroyed && g.activeInHierarchy)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour && Call(c, name, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Collision and trigger messages: every script of an active object, enabled or not.
        internal static void SendToScripts(GameObject g, string name, object arg)
        {
            if (g.destroyed || g.isAsset || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour) Call(c, name, arg, true);
        }

        private static void StartPass()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (Component c in components.ToArray())
                {
                    if (c.started || !c.live || c.destroyed || !(c is MonoBehaviour)) continue;
                    c.started = any = true;
                    Handler h = Find(c.GetType(), "Start", false, null);
                    if (h == null) continue;
                    IEnumerator routine = Run(c, h, null) as IEnumerator;
                    if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
                }
                if (!any) break;
            }
        }

        // An update-like message to every started, enabled script on an active object.
        private static void Pass(string name)
        {
            foreach (Component c in components.ToArray())
                if (c.started && c.live && !c.destroyed) Call(c, name);
        }

        // ---- Invoke and coroutines (scaled time) ----

        internal static void AddInvoke(MonoBehaviour target, string name, float delay, float rate)
        {
            invokes.Add(new Invocation { target = target, name = name, due = now + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string name)
        {
            foreach (Invocation i in invokes)
                if (ReferenceEquals(i.target, target) && i.name == name) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
        {
            foreach (Invocation i in invokes)
                if (!i.cancelled && ReferenceEquals(i.target, target) && i.name == name) return true;
            return false;
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                for (int n = 0; n < 100 && !i.cancelled && i.due <= now + 1e-6; n++)
                {
                    if (i.target.destroyed) { i.cancelled = true; break; }
                    if (i.rate < 0f) i.cancelled = true;
                    else i.due = i.rate > 0f ? i.due + i.rate : now + 1e-3;
                    if (!Call(i.target, i.name))
                        Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.name + " couldn't be called.");
                }
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || owner.destroyed || owner._gameObject.isAsset) return null;
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more) co.done = true;
            if (co.done) return;
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.waitFrame = frame + 1;
            // Any yielded value other than WaitForSeconds resumes after one frame, and that
            // includes a nested coroutine. Unity instead waits for a yielded coroutine to finish,
            // and for WaitForFixedUpdate or WaitForEndOfFrame to reach their points in the frame.
            co.waitUntil = wait != null ? now + wait.seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !co.owner.destroyed && frame >= co.waitFrame && now + 1e-6 >= co.waitUntil) Step(co);
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
        }

        // ---- destruction ----

        internal static void MarkForDestroy(Object o)
        {
            // Destroying a Transform is ignored silently here; Unity refuses it with an error.
            if ((object)o == null || o.destroyed || o.markedForDestroy || o is Transform) return;
            o.markedForDestroy = true;
            marked.Add(o);
        }

        private static void DestroyMarked()
        {
            for (int round = 0; round < 20 && marked.Count > 0; round++)
            {
                Object[] list = marked.ToArray();
                marked.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) DestroyObject(g);
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        // OnDisable, then OnDestroy, for the whole hierarchy; then it is gone.
        private static void DestroyObject(GameObject root)
        {
            List<GameObject> tree = Subtree(root);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) Sleep(c);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            root.transform.SetParent(null);
        }

        private static void DestroyComponent(Component c)
        {
            Sleep(c);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            c._gameObject.components.Remove(c);
        }

        private static void DestroyScene()
        {
            for (int round = 0; round < 10 && objects.Count > 0; round++)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed) DestroyObject(g);
                objects.RemoveAll(g => g.destroyed);
            }
            objects.Clear();
            components.Clear();
            marked.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics.ResetContacts();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._gameObject;
            if ((object)src == null) throw new ArgumentException("Instantiate: cannot clone a " + original.GetType().Name);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(src, null, map, pairs);
            root._name = src._name + "(Clone)";
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);

            Transform rt = root.transform;
            rt._localPosition = placed ? position : src.transform.position;
            rt.localRotation = placed ? rotation : src.transform.rotation;
            rt._localScale = src.transform._localScale;

            if (!root.isAsset && !loading)
                foreach (GameObject g in Subtree(root))
                    foreach (Component c in g.components.ToArray()) Refresh(c);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            GameObject copy = new GameObject(src._name);
            copy.layer = src.layer;
            copy._activeSelf = src._activeSelf;
            map[src] = copy;
            map[src.transform] = copy.transform;
            Transform st = src.transform, ct = copy.transform;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            ct.SetParent(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = Create(copy, c.GetType());
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (Transform child in st._children.ToArray()) CloneTree(child._gameObject, ct, map, pairs);
            return copy;
        }

        // Scripts: public fields (Unity serializes them; private ones keep their initial values).
        // The engine's own components: all their fields. References into the cloned hierarchy are
        // pointed at the clone; arrays and lists are copied.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Private fields marked SerializeField are skipped, though Unity's Instantiate
                    // copies them. Public fields marked NonSerialized are still copied here,
                    // though Unity leaves them out.
                    if (!engineType && !f.IsPublic) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            to.AfterClone();
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array a = value as Array;
            if (a != null)
            {
                Array copy = (Array)a.Clone();
                if (a.Rank == 1)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in (IList)value) copy.Add(CopyValue(e, map));
                return copy;
            }
            // Any other object, such as an instance of a Serializable class or a Dictionary, ends
            // up shared by the original and the clone. Unity gives the clone its own copy of a
            // Serializable class's fields and does not copy a Dictionary at all.
            return value;
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get { return (float)Engine.now; } }
        public static float deltaTime { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback _logCallback;

        // The level is loaded at the start of the next Engine.Frame (the host builds it).
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        /// <summary>
        /// Quitting only raises a flag for the host, and frames keep running until the host stops
        /// them; a Unity player shuts down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        // One callback at a time, as in Unity; null removes it.
        public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            LogCallback game = _logCallback, host = Engine.LogListener;
            try
            {
                if (game != null) game(condition, stackTrace, type);
            }
            catch (Exception) { }
            if (host != null) host(condition, stackTrace, type);
        }

        // Placeholder: nothing is rendered here, so the "screenshot" is a blank (black) PNG of
        // Screen.width x Screen.height, a valid file all the same.
        public static void CaptureScreenshot(string filename)
        {
            int w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height);
            byte[] pixels;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    byte[] row = new byte[1 + w * 3];   // filter byte 0, then RGB
                    for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
                }
                pixels = ms.ToArray();
            }
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)w);
            BigEndian(header, 4, (uint)h);
            header[8] = 8;   // bit depth
            header[9] = 2;   // colour type: RGB
            using (FileStream f = File.Create(filename))
            {
                f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                Chunk(f, "IHDR", header);
                Chunk(f, "IDAT", pixels);
                Chunk(f, "IEND", new byte[0]);
            }
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            byte[] word = new byte[4];
            BigEndian(word, 0, (uint)data.Length);
            s.Write(word, 0, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(word, 0, ~crc);
            s.Write(word, 0, 4);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }
}
