// Stand-in for the Unity player loop, and the host-side calls that the editor and player make:
// reset, frames, scenes and prefabs/assets registered by the host, input, button taps, drags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Pending
        {
            public MonoBehaviour target; public string method; public float due;
            public Pending(MonoBehaviour target, string method, float due) { this.target = target; this.method = method; this.due = due; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static string pendingScene;

        /// <summary>Name of the scene loaded last.</summary>
        public static string ActiveScene { get; private set; }
        /// <summary>Exceptions thrown by scripts (logged, as the player does, and kept here).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        /// <summary>Clears every object, scene, asset, time, input and saved preference.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (MonoBehaviour b in behaviours) b.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            scenes.Clear(); assets.Clear(); Errors.Clear();
            pendingScene = null; ActiveScene = null; QuitRequested = false; deferDepth = 0;
            Time.Reset(); Input.Reset(); Physics.Reset(); PlayerPrefs.DeleteAll(); Random.InitState(0);
            Screen.width = 1080; Screen.height = 1920;
            Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory("unity-data").FullName;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Registers an asset that Resources.Load serves under path; a GameObject becomes a prefab (no lifecycle).</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                bool was = go.activeInHierarchy;
                go.transform.SetParent(null, false);
                go.isAsset = true;
                if (was) Propagate(go, false);
            }
            assets[path] = asset;
        }

        /// <summary>Makes an empty prefab registered under path (named as the path's last part).</summary>
        public static GameObject Prefab(string path)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            RegisterAsset(path, go);
            return go;
        }

        /// <summary>Loads a scene now: as SceneManager.LoadScene, without waiting for the frame's end.</summary>
        public static void LoadScene(string name) { pendingScene = name; DoSceneLoad(); }

        internal static void RequestScene(string name) => pendingScene = name;

        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            int frame = Time.frameCount;
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList())
            {
                if (!IsLive(b) || b.started) continue;
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                // Unity runs FixedUpdate zero or more times per frame on its fixed timestep; this
                // host runs it exactly once per frame, with the frame's delta, whenever time is
                // not paused.
                Each("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Each("Update");
            foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(p);
                if (!Object.IsDead(p.target)) Send(p.target, p.method);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.startFrame == frame || c.done || !coroutines.Contains(c)) continue;
                // Any yielded object other than null, an IEnumerator, WaitForSeconds, WaitUntil or
                // a Coroutine never makes the routine ready, so it stays suspended forever,
                // whereas Unity resumes yields such as WaitForEndOfFrame.
                bool ready = c.waiting == null
                    || (c.waiting is WaitForSeconds && Time.time >= c.resumeAt)
                    || (c.waiting is WaitUntil wu && wu.predicate())
                    || (c.waiting is Coroutine inner && inner.done);
                if (ready) Step(c);
            }
            Each("LateUpdate");
            foreach (MonoBehaviour b in Live().Where(b => b.GetComponent<Camera>() != null).ToList())
            {
                Camera.current = b.GetComponent<Camera>();
                if (IsLive(b)) Send(b, "OnPostRender");
            }
            Camera.current = null;
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene != null) DoSceneLoad();
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }

        /// <summary>Runs frames for the given seconds of host time (dt each, whatever Time.timeScale).</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        public static void MouseDown(Vector2 pos) => Input.Press(pos, true);
        public static void MouseUp(Vector2 pos) => Input.Press(pos, false);
        public static void Touch(Vector2 pos) => Input.AddTouch(pos);
        public static void KeyDown(KeyCode key) => Input.AddKey(key);

        /// <summary>A tap on a button: nothing if it is inactive or not interactable.</summary>
        public static void Click(UI.Button button)
        {
            if (button != null && button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
        }

        /// <summary>Drags an object from one screen point to another through its drag handlers.</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to)
        {
            // Only the target's own components receive the events, with no raycast and no search
            // up the parents as Unity's EventSystem does. The whole move arrives as a single
            // OnDrag call.
            PointerEventData data = new PointerEventData(null) { position = from };
            Input.mousePosition = from;
            foreach (IBeginDragHandler h in target.components.OfType<IBeginDragHandler>().ToList()) h.OnBeginDrag(data);
            Input.mousePosition = to;
            data.position = to;
            foreach (IDragHandler h in target.components.OfType<IDragHandler>().ToList()) h.OnDrag(data);
            foreach (IEndDragHandler h in target.components.OfType<IEndDragHandler>().ToList()) h.OnEndDrag(data);
        }

        // ---- internals ----

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
        static bool IsLive(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Live() => behaviours.Where(IsLive).ToList();

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Live())
                if (IsLive(b) && b.started) Send(b, message);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && b.gameObject.activeInHierarchy) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(b.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (IsLive(b)) Send(b, message, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, startFrame = Time.frameCount };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Debug.LogError("Coroutine: " + e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (deferDepth == 0 && c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>Fires OnEnable (and Awake once) or OnDisable through a subtree whose active state changed.</summary>
        internal static void Propagate(GameObject go, bool nowActive)
        {
            if (deferDepth > 0) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive) Wake(mb);
                else if (mb.awoken && mb.enabled)
                {
                    Send(mb, "OnDisable");
                    coroutines.RemoveAll(c => c.owner == mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, nowActive);
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.awoken) Wake(mb);
            foreach (Transform child in go.transform.children.ToList()) WakeTree(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj)) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.parentTr?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && active) Send(mb, "OnDisable");
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                coroutines.RemoveAll(x => x.owner == mb);
                invokes.RemoveAll(x => x.target == mb);
            }
            c.destroyed = true;
        }

        static void DoSceneLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(go);
            ActiveScene = name;
            // An unregistered name still destroys the current scene objects and sets ActiveScene,
            // leaving an empty scene. Unity instead logs an error for a scene not in the build and
            // keeps the current one.
            if (!scenes.TryGetValue(name, out Action build)) return;
            int before = objects.Count;
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            foreach (GameObject go in objects.Skip(before).Where(g => g.transform.parent == null).ToList()) WakeTree(go);
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            }
            finally { deferDepth--; }
            WakeTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = src.tag;
            copy.layer = src.layer;
            if (!src.activeSelf) copy.SetActive(false);
            copy.transform.CopyLocal(src.transform);
            if (src.transform is RectTransform rs) ((RectTransform)copy.transform).sizeDelta = rs.sizeDelta;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentTr = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engineType = src.GetType().Namespace?.StartsWith("UnityEngine") == true;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.IsNotSerialized) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Unity deep-copies serializable plain objects and skips types it cannot serialize,
            // such as Dictionary. Here any other reference a copied field holds, including a
            // Dictionary or a plain class instance, is shared between the original and the clone.
            return value;
        }
    }
}
