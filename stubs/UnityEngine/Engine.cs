// Stand-in for the Unity engine: the player loop (lifecycle messages, coroutines, Invoke, scenes,
// cloning) and the entry points the start (host/) drives it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Delayed { public MonoBehaviour owner; public string method; public double due; }

        internal static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Rigidbody> bodies = new List<Rigidbody>();
        internal static List<Delayed> invokes = new List<Delayed>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspended;
        static int? pendingScene;
        internal static long frame;

        /// <summary>Every exception a script threw inside a message, coroutine or event, as Unity would log it.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        /// <summary>Name of the scene loaded last.</summary>
        public static string SceneName { get; private set; }

        // ---- entry points for the start ----

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>Registers an asset under a Resources path; a GameObject becomes a prefab outside the scene.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go) MakePrefab(go);
            resources[path] = asset;
        }

        /// <summary>Takes a GameObject hierarchy out of the scene: it becomes a prefab, never woken.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.asset = true;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        /// <summary>Runs code that builds objects without waking them, as a scene file is read.</summary>
        public static void Build(Action build)
        {
            suspended++;
            try { build(); } finally { suspended--; }
        }

        public static T Build<T>(Func<T> build)
        {
            T made = default;
            Build(() => { made = build(); });
            return made;
        }

        /// <summary>Forgets every object, scene, asset and timer: a fresh process.</summary>
        public static void Reset()
        {
            foreach (var reference in Object.byId.Values)
                if (reference.TryGetTarget(out Object o)) o.destroyed = true;
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            colliders = new List<Collider>();
            bodies = new List<Rigidbody>();
            invokes = new List<Delayed>();
            coroutines = new List<Coroutine>();
            doomed = new List<(Object, double)>();
            scenes.Clear();
            resources.Clear();
            Errors.Clear();
            pendingScene = null;
            frame = 0;
            suspended = 0;
            Object.ResetIds();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Physics.pairs.Clear();
        }

        public static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
            ProcessSceneLoad();
        }

        /// <summary>One frame of the player loop at 50 frames a second.</summary>
        public static void Step()
        {
            frame++;
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (MonoBehaviour b in Live())
            {
                if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            while (Time.NextFixedStep())
            {
                Broadcast("FixedUpdate");
                Physics.Step();
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            Time.EndFixed();
            foreach (Delayed d in invokes.Where(d => d.due <= Time.timeAsDouble).ToList())
            {
                invokes.Remove(d);
                if (d.owner && !Send(d.owner, d.method))
                    Debug.LogError("Trying to Invoke method: " + d.owner.GetType().Name + "." + d.method + " couldn't be called.");
            }
            Broadcast("Update");
            Resume(c => c.frame < frame && (c.wait is null || c.wait is WaitForSeconds || c.wait is Coroutine));
            Broadcast("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in doomed.Where(d => d.due <= Time.timeAsDouble).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            ProcessSceneLoad();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Quitting the application sends OnApplicationQuit to every behaviour.</summary>
        public static void Quit() => SendAll("OnApplicationQuit");

        /// <summary>The app going to the background or coming back, as a phone's player tells every behaviour.</summary>
        public static void Background(bool away)
        {
            SendAll(away ? "OnApplicationFocus" : "OnApplicationPause", false);
            SendAll(away ? "OnApplicationPause" : "OnApplicationFocus", true);
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Live()) Send(b, message, args);
        }

        public static void SetButton(string name, bool held) => Input.Set(Input.buttons, name, held);
        public static void SetKey(KeyCode key, bool held) => Input.Set(Input.keys, key, held);
        public static void SetMouseButton(int button, bool held) => Input.Set(Input.mouse, button, held);
        /// <summary>The touches of the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) => Input.next = touches;

        // ---- lifecycle ----

        static MonoBehaviour[] Live() => behaviours.Where(b => !b.destroyed && b.awoken).ToArray();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live())
                if (!b.destroyed && b.enabled && b.started && b.gameObject.activeInHierarchy) Send(b, message);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; found is null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
            return methods[(type, name, args)] = found;
        }

        /// <summary>Calls a message by name on the object's actual type; false when it has none.</summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name, args.Length);
            if (m is null) return false;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static bool Send(MonoBehaviour b, string name, params object[] args) => Call(b, name, args);

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace?.Split('\n').FirstOrDefault());
        }

        internal static void Added(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (suspended == 0 && c.gameObject.activeInHierarchy) Wake(b);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (suspended > 0 || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (suspended > 0 || was == go.activeInHierarchy) return;
            if (was) DisableTree(go); else WakeTree(go);
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        static void DisableTree(GameObject go, bool root = true)
        {
            if (!root && !go.active) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Disable(b);
                coroutines.RemoveAll(c => c.owner == (object)b);
            }
            foreach (Transform child in go.transform.children.ToArray()) DisableTree(child.gameObject, false);
        }

        internal static void ScheduleDestroy(Object obj, float t) => doomed.Add((obj, Time.timeAsDouble + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DisableTree(go);
                go.transform.Reparent(null);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                    foreach (Component c in t.gameObject.components.ToArray()) Forget(c);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
            }
            else if (obj is Transform) { }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) Disable(b);
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == (object)c);
            invokes.RemoveAll(d => d.owner == (object)c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && c.root == routine).ToList()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !ready(c)) continue;
                if (c.wait is WaitForSeconds w && w.until > Time.timeAsDouble) continue;
                if (c.wait is Coroutine inner && !inner.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.frame = frame;
                if (c.wait is WaitForSeconds w) w.until = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        // ---- scenes ----

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;
        /// <summary>
        /// First throws when no scene has that name, whereas Unity logs an error and loads nothing.
        /// </summary>
        internal static void RequestScene(string name) => pendingScene = scenes.First(s => s.Value.name == name).Key;

        static void ProcessSceneLoad()
        {
            if (pendingScene is null) return;
            (string name, Action build) = scenes[pendingScene.Value];
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !g.kept).ToList()) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            SceneName = name;
            Time.LevelLoaded();
            int first = objects.Count;
            Build(build);
            foreach (GameObject go in objects.Skip(first).Where(g => g.transform.parent is null).ToList()) WakeTree(go);
        }

        internal static Object Load(string path) => resources.TryGetValue(path, out Object o) ? o : null;
        internal static Object[] LoadAll(string path) =>
            resources.Where(r => r.Key == path || r.Key.StartsWith(path + "/")).Select(r => r.Value).ToArray();

        // ---- cloning ----

        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            var rect = new RectTransform { go = go, localPos = old.localPos, localRot = old.localRot, scale = old.scale };
            go.components[0] = rect;
            if (!(old.parentTransform is null))
            {
                rect.parentTransform = old.parentTransform;
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            }
            rect.children = old.children;
            foreach (Transform child in rect.children) child.parentTransform = rect;
            old.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                clone.transform.Reparent(parent);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            });
            WakeTree(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            if (source.transform is RectTransform r)
            {
                MakeRect(go);
                CopyFields(r, go.transform, map);
            }
            go.transform.localPos = source.transform.localPos;
            go.transform.localRot = source.transform.localRot;
            go.transform.scale = source.transform.scale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                Added(copy);
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.Reparent(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // UnityEvent fields are skipped, so a clone's events start empty; Unity copies
                    // an event's persistent listeners, though not those added with AddListener.
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEvent).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map));
                    return copy;
                // Any other reference, such as a serializable class or a dictionary, is shared
                // between the original and its clone, whereas Unity gives the clone its own copy
                // of a serializable class and does not copy a dictionary at all.
                default:
                    return value;
            }
        }
    }
}
