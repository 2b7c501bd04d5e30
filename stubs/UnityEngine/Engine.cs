// The engine stand-in's own host side: the object registry, the life cycle of scripts, coroutines,
// invokes, scene loading and the frame loop. The player (the console host) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }
        class AsyncLoad { public AsyncOperation op; public string scene; public int frames; }
        class TimedDestroy { public Object obj; public float time; }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<TimedDestroy> _timedDestroy = new List<TimedDestroy>();
        static readonly List<AsyncLoad> _asyncLoads = new List<AsyncLoad>();
        static readonly Queue<Component> _deferred = new Queue<Component>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<string> _sceneOrder = new List<string>();
        static readonly Dictionary<string, Func<Object>> _prefabFactories = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> _prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static int _deferDepth;
        static int _assetDepth;
        static bool _inFrame;
        static string _pendingLoad;
        static float _fixedAccumulator;

        /// <summary>Seconds of game time that one frame lasts (before Time.timeScale).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Set by Application.Quit: the host ends its play loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions that scripts threw and the engine caught and logged, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Forgets every object, scene, prefab, time and input state: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (var go in _objects) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
            foreach (var p in _prefabs.Values) if (!ReferenceEquals(p, null)) p._destroyed = true;
            _objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear();
            _pendingDestroy.Clear(); _timedDestroy.Clear(); _asyncLoads.Clear(); _deferred.Clear();
            _scenes.Clear(); _sceneOrder.Clear(); _prefabFactories.Clear(); _prefabs.Clear();
            _deferDepth = 0; _assetDepth = 0; _inFrame = false; _pendingLoad = null; _fixedAccumulator = 0f;
            QuitRequested = false;
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
            WWW.ResetHosts();
            AudioListener.ResetStatic();
            Microphone.ResetDevices();
            RenderTexture.ResetActive();
            QualitySettings.ResetLevel();
            GUI.ResetState();
            Physics.Reset();
            Screen.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!_scenes.ContainsKey(name)) _sceneOrder.Add(name);
            _scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<Object> build) { _prefabFactories[path] = build; _prefabs.Remove(path); }

        public static IEnumerable<string> Scenes { get { return _sceneOrder; } }

        /// <summary>The root objects of the running game, in the order they were made.</summary>
        public static GameObject[] RootObjects()
        {
            return _objects.Where(g => !g._destroyed && g.transform.parent == null).ToArray();
        }

        internal static bool BuildingAsset { get { return _assetDepth > 0; } }

        /// <summary>Builds an asset (a prefab the scene refers to): its objects are not in the scene and do not run.</summary>
        public static T Asset<T>(Func<T> build) where T : Object
        {
            _assetDepth++;
            try { return build(); }
            finally { _assetDepth--; }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g._destroyed).ToArray(); }

        internal static void Register(GameObject go) { if (!go._isAsset) _objects.Add(go); }

        // ---- prefabs and resources ----

        internal static Object LoadResource(string path)
        {
            Object cached;
            if (_prefabs.TryGetValue(path, out cached) && cached) return cached;
            Func<Object> factory;
            if (!_prefabFactories.TryGetValue(path, out factory)) return null;
            cached = Asset(factory);
            if (cached != null && string.IsNullOrEmpty(cached.name)) cached.name = path.Substring(path.LastIndexOf('/') + 1);
            _prefabs[path] = cached;
            return cached;
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (c.gameObject._isAsset) return;
            if (mb != null) _behaviours.Add(mb);
            if (_deferDepth > 0) _deferred.Enqueue(c);
            else if (c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb._destroyed) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                CallMethod(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb._enabledState && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                mb._enabledState = true;
                CallMethod(mb, "OnEnable", null, false);
            }
        }

        static void Deactivate(Component c, bool stopRoutines)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (mb._enabledState)
            {
                mb._enabledState = false;
                CallMethod(mb, "OnDisable", null, false);
            }
            if (stopRoutines) StopCoroutines(mb, x => true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject == null || mb.gameObject._isAsset || !mb._awoken) return;
            if (!mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb, false);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            CollectStates(root.transform, list);
            return list;
        }

        static void CollectStates(Transform t, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
            foreach (var c in t._children) CollectStates(c, list);
        }

        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                var go = kv.Key;
                if (go._isAsset || go._destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var c in go._components.ToArray())
                {
                    if (now) { if (_deferDepth > 0) _deferred.Enqueue(c); else Activate(c); }
                    else Deactivate(c, true);
                }
            }
        }

        // Takes the queue whole, so that an Instantiate during an Awake wakes only its own clone, as in Unity.
        static void ProcessDeferred()
        {
            var pending = _deferred.ToArray();
            _deferred.Clear();
            foreach (var c in pending)
            {
                if (!c._destroyed && c.gameObject != null && !c.gameObject._destroyed && c.gameObject.activeInHierarchy) Activate(c);
            }
        }

        /// <summary>Runs build with Awake and OnEnable held back until it returns, as a scene or clone is set up whole.</summary>
        public static void Deferred(Action build)
        {
            _deferDepth++;
            try { build(); }
            finally { _deferDepth--; }
            if (_deferDepth == 0) ProcessDeferred();
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) { _timedDestroy.Add(new TimedDestroy { obj = obj, time = Time.time + t }); return; }
            if (obj._destroyPending) return;
            obj._destroyPending = true;
            _pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                go.transform._parent = null;
                DestroyTree(go);
            }
            else if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject._components.Remove(comp);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
            go._destroyed = true;
            _objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb, true);
                _invokes.RemoveAll(i => i.owner == mb);
                if (mb._awoken) CallMethod(mb, "OnDestroy", null, false);
                _behaviours.Remove(mb);
            }
            c._destroyed = true;
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var go = comp != null ? comp.gameObject : original as GameObject;
            if (go == null) return original.CloneAsset();
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            Deferred(() =>
            {
                root = CopyTree(go, null, map);
                root.name = go.name + "(Clone)";
                root.transform.localPosition = position ?? go.transform.position;
                root.transform.localRotation = rotation ?? go.transform.rotation;
                foreach (var kv in map.ToArray())
                {
                    var src = kv.Key as Component;
                    if (src != null && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
                }
            });
            return comp != null ? map[comp] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst._activeSelf = src._activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                dst.transform._parent = parent;
                parent._children.Add(dst.transform);
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = dst;
                dst._components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform._children) CopyTree(child.gameObject, dst.transform, map);
            foreach (var c in dst._components) if (!(c is Transform)) ComponentAdded(c);
            return dst;
        }

        static readonly Assembly _stubAssembly = typeof(Engine).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, Object> map)
        {
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).SetEnabledSilently(b.enabled);
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                CopyDeclaredFields(t, src, dst, map, 0);
        }

        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, Object> map, int depth)
        {
            bool stub = t.Assembly == _stubAssembly;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        static object CloneValue(object v, Dictionary<object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            if (depth > 8) return v;
            var array = v as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(v is IDictionary))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    CopyDeclaredFields(t, v, copy, map, depth + 1);
                return copy;
            }
            // Any other reference is shared with the original, such as an instance of a class
            // without [Serializable] or a dictionary. Unity does not serialize such a field, so
            // its clone keeps the field's initial value.
            return v;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            MethodInfo any = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if ((n == 1) == withArg) { found = m; break; }
                    if (any == null) any = m;
                }
            found = found ?? any;
            _methods[key] = found;
            return found;
        }

        /// <summary>Calls a script's method by name as Unity's messages do; a coroutine result is started.</summary>
        internal static object CallMethod(Component target, string name, object arg, bool hasArg, bool startRoutine = true)
        {
            var m = FindMethod(target.GetType(), name, hasArg);
            if (m == null) return null;
            var ps = m.GetParameters();
            object result = null;
            try
            {
                object[] args = ps.Length == 0 ? new object[0]
                    : new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { LogException(e); return null; }
            var routine = result as IEnumerator;
            var mb = target as MonoBehaviour;
            if (routine != null && mb != null && startRoutine && m.ReturnType == typeof(IEnumerator))
                return StartCoroutine(mb, routine, name);
            return result;
        }

        internal static bool Send(GameObject go, string method, object value)
        {
            bool any = false;
            foreach (var c in go._components.ToArray())
            {
                if (c._destroyed || !(c is MonoBehaviour)) continue;
                if (FindMethod(c.GetType(), method, value != null) == null) continue;
                any = true;
                CallMethod(c, method, value, value != null);
            }
            return any;
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in _coroutines.Where(c => c.owner == owner && which(c)).ToArray())
            {
                co.done = true;
                _coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount + 1;
                var ws = y as WaitForSeconds;
                if (ws != null) co.waitUntil = Time.time + ws.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            _coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil;
            var c = w as Coroutine;
            if (c != null) return c.done;
            var op = w as AsyncOperation;
            if (op != null) return op.isDone;
            var www = w as WWW;
            if (www != null) return www.isDone;
            return Time.frameCount >= co.waitFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.done || co.owner._destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || Time.time < inv.time) continue;
                if (inv.owner._destroyed) { _invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.time += inv.repeat; else _invokes.Remove(inv);
                CallMethod(inv.owner, inv.method, null, false);
            }
        }

        // ---- scenes ----

        internal static int SceneIndex(string name) { return _sceneOrder.IndexOf(name); }

        internal static string SceneName(int index) { return index >= 0 && index < _sceneOrder.Count ? _sceneOrder[index] : null; }

        internal static void RequestLoad(string name)
        {
            if (_inFrame) _pendingLoad = name; else LoadScene(name);
        }

        internal static AsyncOperation RequestLoadAsync(string name)
        {
            var op = new AsyncOperation();
            _asyncLoads.Add(new AsyncLoad { op = op, scene = name });
            return op;
        }

        /// <summary>Loads a scene at once: the old scene's objects go, kept objects stay and hear OnLevelWasLoaded.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (name == null || !_scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in RootObjects())
                if (!go._dontDestroy) DestroyNow(go);
            int index = SceneIndex(name);
            Application.SetLoaded(name, index);
            Time.LevelLoaded();
            Deferred(build);
            foreach (var mb in _behaviours.ToArray())
                if (!mb._destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, "OnLevelWasLoaded", index, true);
        }

        // ---- the frame ----

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Plays one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, the cameras' render, end of frame.</summary>
        public static void Step()
        {
            _inFrame = true;
            try
            {
                // Each frame advances game time by the fixed FrameTime, whatever real time has
                // passed, whereas Unity measures the real time between frames.
                Time.Advance(FrameTime);
                Microphone.Feed();
                RunStarts();
                _fixedAccumulator += Time.deltaTime;
                while (Time.fixedDeltaTime > 0f && _fixedAccumulator >= Time.fixedDeltaTime)
                {
                    _fixedAccumulator -= Time.fixedDeltaTime;
                    Time.FixedStep();
                    CallAll("FixedUpdate");
                    Physics.TakeStillColliders();
                    ForActiveComponents(c => c.EngineFixedUpdate());
                    Physics.EngineStep();
                }
                CallAll("Update");
                RunInvokes();
                RunCoroutines(false);
                ForActiveComponents(c => c.EngineUpdate());
                CallAll("LateUpdate");
                // Rendering a camera here only sends OnPostRender. Unity also draws the view and
                // sends messages such as OnPreCull, OnPreRender and OnRenderImage.
                foreach (var cam in Camera.allCameras) cam.Render();
                RunCoroutines(true);
                foreach (var td in _timedDestroy.Where(d => Time.time >= d.time).ToArray())
                {
                    _timedDestroy.Remove(td);
                    if (td.obj) DestroyNow(td.obj);
                }
                // Objects destroyed during the frame go only after the render and the end-of-frame
                // coroutines, while Unity has them gone before rendering.
                foreach (var obj in _pendingDestroy.ToArray()) DestroyNow(obj);
                _pendingDestroy.Clear();
                // An asynchronous load always takes ten frames here. Progress reads 0.1, 0.2 … 0.9
                // over frames one to nine, stays 0.9 on frame ten while the scene is built, and
                // then becomes 1. Unity's timing and progress follow the real load.
                foreach (var load in _asyncLoads.ToArray())
                {
                    load.frames++;
                    load.op.progress = Mathf.Min(0.9f, load.frames * 0.1f);
                    if (load.frames < 10) continue;
                    _asyncLoads.Remove(load);
                    LoadScene(load.scene);
                    load.op.progress = 1f;
                    load.op.isDone = true;
                }
                if (_pendingLoad != null)
                {
                    var name = _pendingLoad;
                    _pendingLoad = null;
                    LoadScene(name);
                }
            }
            finally
            {
                _inFrame = false;
                Input.EndFrame();
            }
        }

        static void ForActiveComponents(Action<Component> act)
        {
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy) foreach (var c in go._components.ToArray()) if (!c._destroyed) act(c);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool any = false;
                foreach (var mb in _behaviours.ToArray())
                {
                    if (mb._destroyed || mb._started || !mb._awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb._started = true;
                    any = true;
                    CallMethod(mb, "Start", null, false);
                }
                if (!any) break;
            }
        }

        static void CallAll(string method)
        {
            foreach (var mb in _behaviours.ToArray())
            {
                if (mb._destroyed || !mb._started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                CallMethod(mb, method, null, false);
            }
        }

        /// <summary>Tells every script that the application quits, as the player does at its end.</summary>
        public static void Shutdown()
        {
            foreach (var mb in _behaviours.ToArray())
                if (!mb._destroyed) CallMethod(mb, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }
    }
}
