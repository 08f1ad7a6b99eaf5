// Stand-in for the Unity engine (UnityEngine.dll): Host (our name, not Unity's) is the player loop that a test or the example program drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 1f / 30f;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();
        internal static int s_PendingWWW;
        static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<LevelRequest> s_Levels = new List<LevelRequest>();
        static readonly Dictionary<string, int> s_LevelIndex = new Dictionary<string, int>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

        // as the player does, an exception on another thread (a network callback, a finalizer) is logged and the game goes on
        static Host()
        {
            System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(delegate(Exception e) { Debug.LogException(e); return true; });
        }

        sealed class LevelRequest
        {
            internal string m_Name;
            internal int m_Index;
            internal bool m_Additive;
            internal AsyncOperation m_Operation;
        }

        public static void PlayFrame()
        {
            Time.Advance(FrameTime);
            StartPending();
            // FixedUpdate and the fixed-phase coroutines run exactly once per frame in this stub.
            // Unity instead runs the fixed step zero or more times per frame, so that it keeps
            // pace with Time.fixedDeltaTime.
            CallAll("FixedUpdate");
            ResumeCoroutines(Coroutine.Phase.Fixed);
            CallAll("Update");
            RunInvokes();
            Animation.TickAll(Time.deltaTime);
            ResumeCoroutines(Coroutine.Phase.Normal);
            CallAll("LateUpdate");
            CallOnGUI();
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            ProcessDestroys();
            ProcessLevels();
            s_Objects.RemoveAll(delegate(GameObject g) { return g.m_Destroyed; });
            s_Behaviours.RemoveAll(delegate(MonoBehaviour b) { return b.m_Destroyed; });
            s_Coroutines.RemoveAll(delegate(Coroutine c) { return c.m_Done; });
            s_Invokes.RemoveAll(delegate(Invocation i) { return i.m_Owner.m_Destroyed; });
        }

        public static void PlayFrames(int n)
        {
            for (int i = 0; i < n; i++) PlayFrame();
        }

        public static bool PlayUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                if (s_PendingWWW > 0) Thread.Sleep(5);
                PlayFrame();
            }
            return done();
        }

        public static void Reset()
        {
            // what an OnDestroy creates while the scene goes, goes too
            for (int pass = 0; pass < 10; pass++)
            {
                GameObject[] roots = s_Objects.FindAll(delegate(GameObject g) { return !g.m_Destroyed && g.m_Transform.m_Parent == null; }).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject go in roots) if (!go.m_Destroyed) DestroyNow(go);
            }
            foreach (GameObject go in s_Prefabs.Values) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Levels.Clear();
            s_LevelIndex.Clear();
            s_Scenes.Clear();
            s_Prefabs.Clear();
            s_Texts.Clear();
            Animation.ResetAll();
            QuitRequested = false;
            Time.ResetTime();
            Application.ResetLevel();
        }

        public static void RegisterPrefab(string resourcePath, GameObject prefab)
        {
            if (prefab.m_Transform.m_Parent != null) prefab.m_Transform.SetParent(null, true);
            MarkAsset(prefab);
            s_Objects.RemoveAll(delegate(GameObject g) { return g.m_IsAsset; });
            s_Behaviours.RemoveAll(delegate(MonoBehaviour b) { return b.m_GameObject.m_IsAsset; });
            Refresh(prefab);
            s_Prefabs[Resources.Key(resourcePath)] = prefab;
        }

        // A new, empty prefab registered under the path: components added to it (or to children put under it) get no Awake, as in Unity.
        public static GameObject CreatePrefab(string resourcePath)
        {
            string key = Resources.Key(resourcePath);
            GameObject go = new GameObject(key.Substring(key.LastIndexOf('/') + 1));
            RegisterPrefab(key, go);
            return go;
        }

        public static void ApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
        }

        // What the scene of that name holds: Application.LoadLevel* builds it, as it takes prefabs.
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static void RegisterText(string resourcePath, string text)
        {
            s_Texts[Resources.Key(resourcePath)] = text;
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            foreach (Transform t in go.m_Transform.m_Children) MarkAsset(t.m_GameObject);
        }

        // ---- scene bookkeeping ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed && !go.m_IsAsset) r.Add(go);
            return r;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            List<GameObject> all = SceneObjects();
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in all) if (go.m_Name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in all)
            {
                if (go.m_Name != first || (rootOnly && go.m_Transform.m_Parent != null)) continue;
                Transform t = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        internal static Object[] FindObjects(Type type, bool all)
        {
            List<Object> r = new List<Object>();
            List<GameObject> objects = SceneObjects();
            if (all) foreach (GameObject p in s_Prefabs.Values) AddTree(p, objects);
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || (!all && !go.activeInHierarchy)) continue;
                if (wantGo) r.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return (Object[])TypedArray(r, type, typeof(Object));
        }

        // Unity hands back an array of the type asked for, so that (GameObject[])FindObjectsOfTypeAll(typeof(GameObject)) works.
        internal static Array TypedArray<T>(List<T> items, Type type, Type floor)
        {
            Type element = floor.IsAssignableFrom(type) ? type : floor;
            Array a = Array.CreateInstance(element, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.m_Transform.m_Children) AddTree(t.m_GameObject, list);
        }

        static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>();

        internal static Type FindComponentType(string name)
        {
            Type found;
            if (s_TypeByName.TryGetValue(name, out found)) return found;
            found = typeof(Object).Assembly.GetType("UnityEngine." + name);
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                    if (found != null) break;
                }
            }
            if (found != null && !typeof(Component).IsAssignableFrom(found)) found = null;
            s_TypeByName[name] = found;
            return found;
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_GameObject = go;
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try { ctor.Invoke(c, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            c.m_GameObject = go;
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent with an invalid type: " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = CreateComponent(type, go);
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_IsAsset)
            {
                s_Behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
            return c;
        }

        // ---- activation: Awake, OnEnable, OnDisable ----

        internal static void Refresh(GameObject go)
        {
            if (go == null) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) RefreshBehaviour(mb);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        // A child put under a prefab becomes part of the prefab: no messages, not in the scene.
        internal static void Reparented(GameObject go)
        {
            Transform p = go.m_Transform.m_Parent;
            if (p != null && p.m_GameObject.m_IsAsset && !go.m_IsAsset)
            {
                MarkAsset(go);
                s_Behaviours.RemoveAll(delegate(MonoBehaviour b) { return b.m_GameObject.m_IsAsset; });
            }
            Refresh(go);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            bool live = !go.m_IsAsset && go.activeInHierarchy;
            if (live && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake", null);
                if (mb.m_Destroyed) return;
                live = !go.m_IsAsset && go.activeInHierarchy;
            }
            bool on = live && mb.m_Enabled;
            if (on && !mb.m_EnabledNow)
            {
                mb.m_EnabledNow = true;
                CallMessage(mb, "OnEnable", null);
            }
            else if (!on && mb.m_EnabledNow)
            {
                mb.m_EnabledNow = false;
                CallMessage(mb, "OnDisable", null);
            }
            if (!live) StopCoroutines(mb);
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 8 && s_Destroys.Count > 0; pass++)
            {
                List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
                List<KeyValuePair<Object, float>> later = new List<KeyValuePair<Object, float>>();
                foreach (KeyValuePair<Object, float> d in s_Destroys)
                    (d.Value <= Time.time ? due : later).Add(d);
                if (due.Count == 0) break;
                s_Destroys = later;
                foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                AddTree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_EnabledNow) { mb.m_EnabledNow = false; CallMessage(mb, "OnDisable", null); }
                    }
                // Unity deactivates what it destroys before OnDestroy: a message sent to it then reaches nothing
                go.m_ActiveSelf = false;
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy", null);
                    }
                Transform p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null) StopCoroutines(mb);
                    }
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_EnabledNow) { mb.m_EnabledNow = false; CallMessage(mb, "OnDisable", null); }
                    if (mb.m_Awoken) CallMessage(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                }
                comp.m_Destroyed = true;
                if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        // ---- the frame ----

        static void StartPending()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledNow) continue;
                mb.m_Started = true;
                object r = CallMessage(mb, "Start", null);
                IEnumerator e = r as IEnumerator;
                if (e != null && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledNow) continue;
                CallMessage(mb, message, null);
            }
        }

        static void CallOnGUI()
        {
            MonoBehaviour[] all = s_Behaviours.ToArray();
            bool any = false;
            foreach (MonoBehaviour mb in all) if (!mb.m_Destroyed && mb.m_EnabledNow && Messages(mb.GetType()).OnGUI != null) { any = true; break; }
            if (!any) return;
            // OnGUI gets only a Layout pass and a Repaint pass each frame here. Unity also calls
            // OnGUI once for each input event, such as a mouse or key event.
            foreach (EventType type in new EventType[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event(type);
                foreach (MonoBehaviour mb in all)
                {
                    if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledNow) continue;
                    GUILayout.ResetState();
                    CallMessage(mb, "OnGUI", null);
                }
            }
            Event.current = new Event(EventType.Ignore);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.m_Time > Time.time || !s_Invokes.Contains(inv)) continue;
                if (inv.m_Owner.m_Destroyed || inv.m_Owner.m_GameObject == null || inv.m_Owner.m_GameObject.m_IsAsset) { s_Invokes.Remove(inv); continue; }
                if (inv.m_Rate > 0f) inv.m_Time += inv.m_Rate;
                else if (inv.m_Rate == 0f) inv.m_Time = Time.time + 0.0001f;
                else s_Invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.m_Owner.GetType(), inv.m_Method, null, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.m_Owner.GetType().Name + "." + inv.m_Method + " couldn't be called.");
                else CallMethod(inv.m_Owner, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine with a null routine"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines) if (c.m_Owner == owner) c.m_Done = true;
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                MonoBehaviour o = c.m_Owner;
                if (o.m_Destroyed || o.m_GameObject.m_IsAsset || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (c.Ready(phase)) c.Step();
            }
        }

        // ---- levels ----

        internal static AsyncOperation RequestLevel(string name, int index, bool additive)
        {
            if (name == null)
            {
                name = index.ToString();
                foreach (KeyValuePair<string, int> kv in s_LevelIndex) if (kv.Value == index) name = kv.Key;
            }
            else if (!s_LevelIndex.TryGetValue(name, out index))
            {
                // A scene name not seen before is given the next index and is still loaded: with
                // two names known, a new name gets index 3. If no scene is registered under that
                // name, nothing is built for it. Unity logs an error instead, and does not load a
                // scene that is not in the build settings.
                index = s_LevelIndex.Count + 1;
                s_LevelIndex[name] = index;
            }
            LevelRequest r = new LevelRequest();
            r.m_Name = name;
            r.m_Index = index;
            r.m_Additive = additive;
            r.m_Operation = new AsyncOperation();
            s_Levels.Add(r);
            return r.m_Operation;
        }

        static void ProcessLevels()
        {
            if (s_Levels.Count == 0) return;
            LevelRequest[] all = s_Levels.ToArray();
            s_Levels.Clear();
            foreach (LevelRequest r in all)
            {
                if (!r.m_Additive)
                {
                    foreach (GameObject go in SceneObjects())
                        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
                    Application.SetLevel(r.m_Name, r.m_Index);
                    Time.LevelLoaded();
                }
                Action build;
                if (s_Scenes.TryGetValue(r.m_Name, out build)) build();
                if (!r.m_Additive)
                {
                    foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                        if (!mb.m_Destroyed && mb.m_EnabledNow) CallMessage(mb, "OnLevelWasLoaded", r.m_Index);
                }
                r.m_Operation.m_Done = true;
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && !mb.m_GameObject.m_IsAsset) CallMessage(mb, message, arg);
        }

        // ---- reflection ----

        internal sealed class MessageTable
        {
            internal readonly Dictionary<string, MethodInfo> m_ByName = new Dictionary<string, MethodInfo>();
            internal MethodInfo OnGUI;
        }

        static readonly Dictionary<Type, MessageTable> s_Messages = new Dictionary<Type, MessageTable>();
        static readonly string[] s_MessageNames = { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnGUI", "OnEnable", "OnDisable", "OnDestroy", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit", "OnLevelWasLoaded" };

        internal static MessageTable Messages(Type type)
        {
            MessageTable t;
            if (s_Messages.TryGetValue(type, out t)) return t;
            t = new MessageTable();
            foreach (string n in s_MessageNames)
            {
                bool takesArg = n == "OnApplicationPause" || n == "OnApplicationFocus" || n == "OnLevelWasLoaded";
                MethodInfo m = FindMethod(type, n, null, takesArg);
                if (m != null && (takesArg || m.GetParameters().Length == 0)) t.m_ByName[n] = m;
            }
            t.m_ByName.TryGetValue("OnGUI", out t.OnGUI);
            s_Messages[type] = t;
            return t;
        }

        internal static object CallMessage(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m;
            if (!Messages(mb.GetType()).m_ByName.TryGetValue(message, out m)) return null;
            return CallMethod(mb, m, arg);
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // The methods of that name taking no argument or one, most derived first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] r;
            if (byName.TryGetValue(name, out r)) return r;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            r = list.ToArray();
            byName[name] = r;
            return r;
        }

        // The most derived method of that name taking no argument or one; with an argument, the one whose parameter takes it first.
        internal static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; }
                else if (one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
            }
            if (hasArg) return one ?? none;
            return none ?? one;
        }

        internal static object CallMethod(object target, MethodInfo m, object arg)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                args = new object[] { arg };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool SendToObject(GameObject go, string methodName, object value)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName, value, value != null);
                if (m == null) continue;
                got = true;
                // a message that is a coroutine runs as one, as Unity starts it
                IEnumerator routine = CallMethod(mb, m, value) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, null);
            }
            return got;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).m_GameObject;
            if (src == null)
            {
                Object copy = original.CloneObject();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            // The parent argument is not used, so the clone always starts at the root. Unity's
            // Instantiate with a parent makes the clone a child of that parent.
            GameObject clone = CloneTree(src, null, map, pairs);
            clone.m_Name = src.m_Name + "(Clone)";
            if (setPose)
            {
                clone.m_Transform.m_LocalPosition = position;
                clone.m_Transform.m_LocalRotation = rotation;
            }
            else
            {
                clone.m_Transform.m_LocalPosition = src.m_Transform.position;
                clone.m_Transform.m_LocalRotation = src.m_Transform.rotation;
            }
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            Refresh(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.m_Name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            Transform st = src.m_Transform, dt = dst.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = CreateComponent(c.GetType(), dst);
                dst.m_Components.Add(n);
                MonoBehaviour mb = n as MonoBehaviour;
                if (mb != null) s_Behaviours.Add(mb);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_Children) CloneTree(child.m_GameObject, dt, map, pairs);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                if (t == typeof(Behaviour)) { ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled; continue; }
                CopyDeclaredFields(t, src, dst, map, 0);
            }
        }

        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsLiteral) continue;
                if (!engine && !IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and Lists are checked only by their element type, so a jagged array or a List
            // of Lists counts as serialized here, and Instantiate copies it. Unity's serializer
            // does not serialize nested arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Array a = v as Array;
            if (a != null)
            {
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (Exception) { n = RuntimeHelpers.GetUninitializedObject(t); }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    CopyDeclaredFields(bt, v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
