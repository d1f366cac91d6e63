// Stand-in for the Unity engine: EngineHost, the stand-in-only class the host and tests drive (frame loop, messages, Invoke, coroutines, Destroy, scenes, Instantiate, placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private sealed class SceneObject
        {
            public string m_path;
            public bool m_active;
            public Type[] m_components;
            public string m_field;
            public object m_value;
        }

        // 场景里组件的一个引用字段指向的对象
        private sealed class SceneReference
        {
            public string m_owner;
            public string m_field;
            public string m_path;
        }

        private sealed class Invocation
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
            public float m_rate;
        }

        private const BindingFlags CST_MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int CST_MAX_WIRE_DEPTH = 4;

        private static string m_staDataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        private static string m_staPrefsFile = Path.Combine(Path.GetTempPath(), "kk-playerprefs.json");

        private static readonly List<GameObject> m_staRoots = new List<GameObject>();
        private static readonly List<MonoBehaviour> m_staBehaviours = new List<MonoBehaviour>();
        private static readonly List<NavMeshAgent> m_staAgents = new List<NavMeshAgent>();
        private static readonly List<Invocation> m_staInvokes = new List<Invocation>();
        private static readonly List<Coroutine> m_staCoroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> m_staDestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Type[]> m_staScenes = new Dictionary<string, Type[]>();
        private static readonly Dictionary<string, List<SceneObject>> m_staSceneObjects = new Dictionary<string, List<SceneObject>>();
        private static readonly Dictionary<string, List<SceneReference>> m_staSceneReferences = new Dictionary<string, List<SceneReference>>();
        private static readonly Dictionary<string, Type[]> m_staPrefabs = new Dictionary<string, Type[]>();
        private static readonly Dictionary<string, List<SceneReference>> m_staPrefabReferences = new Dictionary<string, List<SceneReference>>();
        private static readonly Dictionary<string, List<SceneObject>> m_staPrefabObjects = new Dictionary<string, List<SceneObject>>();
        private static readonly HashSet<string> m_staContainerPrefabs = new HashSet<string>();
        private static readonly Dictionary<string, Action<GameObject>> m_staPrefabInits = new Dictionary<string, Action<GameObject>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> m_staMethods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly Dictionary<string, Type> m_staTypes = new Dictionary<string, Type>();
        private static readonly List<Type> m_staWiring = new List<Type>();
        private static readonly List<Type> m_staRuntimeScripts = new List<Type>();
        // 正在建的预制体根上登记的脚本: 子对象脚本里指向它们的字段等根上脚本加上后再连
        private static Type[] m_staPrefabRootTypes;
        // 正在建的预制体登记的引用: 这些字段建好后再连, 不补空白子对象
        private static List<SceneReference> m_staPrefabRefs;

        private static string m_staPendingScene;
        private static AsyncOperation m_staPendingOp;
        internal static string m_staActiveScene = string.Empty;

        // ================= 宿主接口 =================

        // 游戏数据目录（仓库的 data/）
        public static string DataPath
        {
            get { return m_staDataPath; }
            set { m_staDataPath = value; }
        }

        // PlayerPrefs 保存在这个文件里
        public static string PrefsFile
        {
            get { return m_staPrefsFile; }
            set
            {
                m_staPrefsFile = value;
                PlayerPrefs.m_staValues = null;
            }
        }

        // 一个场景里有哪些根对象：每个类型一个同名根对象，挂着该组件
        // （重新登记一个场景时，先前为它登记的场景对象与引用一并清掉）
        public static void RegisterScene(string name, params Type[] rootComponents)
        {
            m_staScenes[name] = rootComponents;
            m_staSceneObjects.Remove(name);
            m_staSceneReferences.Remove(name);
        }

        // 场景里按路径找的对象（如 "Main/DilogTouchScreenUIRoot/Camera"）：根对象是空白占位对象，
        // 路径上缺的节点补上，挂上组件，设为激活或不激活（场景文件不存在，代替它记下的对象状态）
        public static void RegisterSceneObject(string scene, string path, bool active, params Type[] components)
        {
            List<SceneObject> list;
            if (!m_staSceneObjects.TryGetValue(scene, out list))
            {
                list = new List<SceneObject>();
                m_staSceneObjects[scene] = list;
            }
            list.Add(new SceneObject { m_path = path, m_active = active, m_components = components });
        }

        // 场景对象上脚本的序列化字段值（场景文件不存在，代替它记下的值；对象与脚本先由 RegisterSceneObject 登记）
        public static void RegisterSceneValue(string scene, string path, Type component, string field, object value)
        {
            RegisterSceneObject(scene, path, true, component);
            List<SceneObject> list = m_staSceneObjects[scene];
            list[list.Count - 1].m_field = field;
            list[list.Count - 1].m_value = value;
        }

        // 场景里 owner 路径对象上的组件, 其引用字段 field 指向 path 处的对象 (场景文件里的引用, 对象名与字段名不同时;
        // 不登记的字段照旧得到以字段命名的空白子对象)
        public static void RegisterSceneReference(string scene, string owner, string field, string path)
        {
            List<SceneReference> list;
            if (!m_staSceneReferences.TryGetValue(scene, out list))
            {
                list = new List<SceneReference>();
                m_staSceneReferences[scene] = list;
            }
            list.Add(new SceneReference { m_owner = owner, m_field = field, m_path = path });
        }

        // 一个 Resources 路径的预制体挂着哪些脚本（预制体不存在，代替它的占位对象带上这些组件）
        public static void RegisterPrefab(string path, params Type[] components)
        {
            m_staPrefabs[path] = components;
        }

        // 预制体里子对象挂的脚本（child 为预制体根下的路径）
        public static void RegisterPrefabObject(string path, string child, params Type[] components)
        {
            RegisterPrefabObject(path, child, true, components);
        }

        // 同上，并记下子对象在预制体里是否激活（如实例化后才 SetActive(true) 的模板）
        public static void RegisterPrefabObject(string path, string child, bool active, params Type[] components)
        {
            List<SceneObject> list;
            if (!m_staPrefabObjects.TryGetValue(path, out list))
            {
                list = new List<SceneObject>();
                m_staPrefabObjects[path] = list;
            }
            // 重新登记同一个子对象时代替先前的登记（每次启动都登记一遍）
            list.RemoveAll(so => so.m_path == child);
            list.Add(new SceneObject { m_path = child, m_active = active, m_components = components });
        }

        // 只作容器的预制体 (子对象都是运行时放进去的): 不是占位对象, Find 缺的子对象得 null
        public static void RegisterContainerPrefab(string path)
        {
            m_staContainerPrefabs.Add(path);
        }

        // 预制体里只作容器的子对象 (如奖励格的位置, 格子运行时放进去): 不是占位对象
        public static void RegisterContainerObject(string path, string child)
        {
            RegisterPrefabObject(path, child);
            m_staContainerPrefabs.Add(path + "/" + child);
        }

        // 预制体里的引用字段指向预制体内 child 路径的对象 (owner 为挂脚本的子对象路径, "" 为根; 对象名与字段名不同时)
        public static void RegisterPrefabReference(string path, string owner, string field, string child)
        {
            List<SceneReference> list;
            if (!m_staPrefabReferences.TryGetValue(path, out list))
            {
                list = new List<SceneReference>();
                m_staPrefabReferences[path] = list;
            }
            list.Add(new SceneReference { m_owner = owner, m_field = field, m_path = child });
        }

        // 预制体里存着的值（如按钮下 "data" 标签的文字）：占位预制体建好后交给 init 填上
        public static void RegisterPrefabInit(string path, Action<GameObject> init)
        {
            m_staPrefabInits[path] = init;
        }

        // 只在运行时由代码建出的脚本 (如战斗里的角色): 预制体与场景里没有引用它们的字段, 这样的字段不连空白子对象
        public static void RegisterRuntimeScript(Type type)
        {
            if (!m_staRuntimeScripts.Contains(type))
            {
                m_staRuntimeScripts.Add(type);
            }
        }

        public static List<GameObject> RootObjects()
        {
            return m_staRoots.FindAll(go => !go.m_destroyed);
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 0.0001f; t += 1f / 30f)
            {
                Frame(1f / 30f);
            }
        }

        // 一帧：Start、FixedUpdate、Update、Invoke、协程、寻路移动、LateUpdate、延迟销毁、场景切换
        public static void Frame(float deltaTime)
        {
            Time.m_staFrameCount++;
            Time.m_staDeltaTime = deltaTime * Time.m_staTimeScale;
            Time.m_staTime += Time.m_staDeltaTime;
            // Unscaled time advances by the simulated frame length, not by wall-clock time as in
            // Unity, so with timeScale 0.5 a Frame(1/30) adds 1/60 s to scaled time and 1/30 s
            // here.
            Time.m_staRealtime += deltaTime;

            MonoBehaviour[] behaviours = m_staBehaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    Message(mb, "Start");
                }
            }
            // FixedUpdate goes out exactly once per frame, with no fixed timestep and with the
            // frame's scaled deltaTime in effect, where Unity sends it zero or more times per
            // frame in Time.fixedDeltaTime steps.
            SendToStarted(behaviours, "FixedUpdate");
            SendToStarted(behaviours, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (NavMeshAgent agent in m_staAgents.ToArray())
            {
                agent.Step(Time.m_staDeltaTime);
            }
            TriggerContacts.Step();
            SendToStarted(behaviours, "LateUpdate");

            foreach (KeyValuePair<Object, float> item in m_staDestroyQueue.ToArray())
            {
                if (item.Value <= Time.m_staTime)
                {
                    m_staDestroyQueue.Remove(item);
                    DestroyNow(item.Key);
                }
            }
            if (m_staPendingScene != null)
            {
                LoadPendingScene();
            }
            m_staBehaviours.RemoveAll(mb => mb.m_destroyed);
            m_staAgents.RemoveAll(a => a.m_destroyed);
        }

        // 销毁所有对象，清空计时器、协程与待切换的场景，时间归零（测试用）
        public static void Reset()
        {
            foreach (GameObject go in m_staRoots.ToArray())
            {
                DestroyNow(go);
            }
            m_staRoots.Clear();
            m_staBehaviours.Clear();
            m_staAgents.Clear();
            TriggerContacts.Clear();
            m_staInvokes.Clear();
            m_staCoroutines.Clear();
            m_staDestroyQueue.Clear();
            m_staPendingScene = null;
            m_staPendingOp = null;
            m_staActiveScene = string.Empty;
            Resources.m_staCache.Clear();
            Time.m_staTime = Time.m_staDeltaTime = Time.m_staRealtime = 0f;
            Time.m_staTimeScale = 1f;
            Time.m_staFrameCount = 0;
            Screen.SetResolution(1280, 720, false);
        }

        // ================= 场景 =================

        internal static void AddRoot(GameObject go)
        {
            if (!m_staRoots.Contains(go))
            {
                m_staRoots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            m_staRoots.Remove(go);
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            m_staPendingScene = name;
            m_staPendingOp = op;
        }

        // 在帧末切换场景：销毁非 DontDestroyOnLoad 的根对象，再按登记的类型建出新场景的根对象
        private static void LoadPendingScene()
        {
            string name = m_staPendingScene;
            AsyncOperation op = m_staPendingOp;
            m_staPendingScene = null;
            m_staPendingOp = null;
            foreach (GameObject go in m_staRoots.ToArray())
            {
                if (!go.m_dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            m_staActiveScene = name;
            Type[] types;
            if (!m_staScenes.TryGetValue(name, out types))
            {
                // Unity logs an error for a scene it cannot load and keeps the current one; here
                // the old roots are already destroyed and the new scene simply has no roots.
                Debug.LogWarning("Scene '" + name + "' is not registered with EngineHost; it loads empty");
                types = new Type[0];
            }
            // 先建出全部根对象，再逐个激活（Awake、OnEnable），像 Unity 载入场景那样
            List<GameObject> created = new List<GameObject>();
            foreach (Type t in types)
            {
                GameObject go = new GameObject(t.Name, true, false);
                go.m_activeSelf = false;
                go.m_activeInHierarchy = false;
                go.AddComponent(t);
                created.Add(go);
            }
            List<SceneObject> objects;
            if (m_staSceneObjects.TryGetValue(name, out objects))
            {
                foreach (SceneObject so in objects)
                {
                    string[] parts = so.m_path.Split(new[] { '/' }, 2);
                    GameObject root = created.Find(go => go.name == parts[0]);
                    if (root == null)
                    {
                        root = new GameObject(parts[0], true, false);
                        root.m_activeSelf = false;
                        root.m_activeInHierarchy = false;
                        created.Add(root);
                    }
                    GameObject target = parts.Length > 1 ? root.m_transform.Find(parts[1]).gameObject : root;
                    if (so.m_field != null)
                    {
                        Component owner = target.GetComponent(so.m_components[0]);
                        owner.GetType().GetField(so.m_field).SetValue(owner, so.m_value);
                        continue;
                    }
                    foreach (Type t in so.m_components)
                    {
                        target.AddComponent(t);
                    }
                    if (target != root)
                    {
                        target.SetActive(so.m_active);
                    }
                }
            }
            List<SceneReference> references;
            if (m_staSceneReferences.TryGetValue(name, out references))
            {
                foreach (SceneReference r in references)
                {
                    SetReference(FindCreated(created, r.m_owner), r.m_field, FindCreated(created, r.m_path));
                }
            }
            // 像 Unity 载入场景那样：整个场景先激活，再发 Awake/OnEnable
            GameObject.ActivateRoots(created.FindAll(go => objects == null || !objects.Exists(so => so.m_path == go.name && !so.m_active)));
            if (op != null)
            {
                // Progress jumps straight to 1 at the end of the loading frame, with none of the
                // intermediate values Unity reports while loading.
                op.m_progress = 1f;
            }
        }

        private static GameObject FindCreated(List<GameObject> created, string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = created.Find(go => go.name == parts[0]);
            return parts.Length > 1 ? root.m_transform.Find(parts[1]).gameObject : root;
        }

        private static void SetReference(GameObject owner, string field, GameObject target)
        {
            foreach (MonoBehaviour mb in owner.GetComponents<MonoBehaviour>())
            {
                FieldInfo f = mb.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    Type ft = f.FieldType;
                    // List 字段 (如几个点的列表): 每条引用按登记的顺序加一个
                    IList list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? (IList)f.GetValue(mb) : null;
                    ft = list != null ? ft.GetGenericArguments()[0] : ft;
                    object value = ft == typeof(GameObject) ? target : ft == typeof(Transform) ? target.m_transform : (object)target.GetComponent(ft);
                    if (list != null)
                    {
                        list.Add(value);
                    }
                    else
                    {
                        f.SetValue(mb, value);
                    }
                    return;
                }
            }
        }

        // ================= 组件与消息 =================

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                m_staBehaviours.Add(mb);
            }
            else if (c is NavMeshAgent agent)
            {
                m_staAgents.Add(agent);
            }
            else if (c is Collider col)
            {
                TriggerContacts.Add(col);
            }
            if (c is Behaviour b && c.gameObject.m_activeInHierarchy)
            {
                Activate(b);
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!(b is MonoBehaviour mb))
            {
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake");
            }
            if (mb.isActiveAndEnabled && !mb.m_enableSent)
            {
                mb.m_enableSent = true;
                Message(mb, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                StopCoroutines(mb, c => true);
                if (mb.m_enableSent)
                {
                    mb.m_enableSent = false;
                    Message(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_awoken || mb.m_destroyed || !mb.gameObject.m_activeInHierarchy)
            {
                return;
            }
            if (mb.m_enabled && !mb.m_enableSent)
            {
                mb.m_enableSent = true;
                Message(mb, "OnEnable");
            }
            else if (!mb.m_enabled && mb.m_enableSent)
            {
                mb.m_enableSent = false;
                Message(mb, "OnDisable");
            }
        }

        private static void SendToStarted(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                {
                    Message(mb, message);
                }
            }
        }

        // 生命周期消息；返回 IEnumerator 的（如 Start）作为协程运行
        private static void Message(MonoBehaviour mb, string name)
        {
            object result;
            // Any lifecycle message whose method returns IEnumerator is started as a coroutine,
            // Update and Awake included, where Unity runs only Start and some event messages this
            // way and rejects Update as a coroutine.
            if (TryCall(mb, name, null, false, out result) && result is IEnumerator routine)
            {
                StartCoroutine(mb, routine, null);
            }
        }

        internal static bool SendMsg(MonoBehaviour mb, string name, object value)
        {
            object result;
            return TryCall(mb, name, value, value != null, out result);
        }

        internal static object CallMethod(MonoBehaviour target, string name)
        {
            object result;
            TryCall(target, name, null, false, out result);
            return result;
        }

        // 按名字调用方法（任何可见性，含基类的私有方法）；异常像 Unity 那样记下后继续
        private static bool TryCall(MonoBehaviour target, string name, object value, bool hasArg, out object result)
        {
            result = null;
            MethodInfo method = FindMethod(target.GetType(), name, hasArg);
            if (method == null)
            {
                return false;
            }
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException != null ? e.InnerException.ToString() : e.ToString());
            }
            catch (ArgumentException e)
            {
                Debug.LogError(name + ": " + e.Message);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            var key = (type, name, hasArg);
            MethodInfo found;
            if (m_staMethods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(CST_MEMBERS))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 1 && hasArg)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0 && found == null)
                    {
                        found = m;
                    }
                }
            }
            m_staMethods[key] = found;
            return found;
        }

        // ================= Invoke =================

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            m_staInvokes.Add(new Invocation { m_owner = owner, m_method = method, m_time = Time.m_staTime + time, m_rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            m_staInvokes.RemoveAll(i => i.m_owner == (object)owner && (method == null || i.m_method == method));
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in m_staInvokes.ToArray())
            {
                if (inv.m_owner.m_destroyed)
                {
                    m_staInvokes.Remove(inv);
                    continue;
                }
                if (inv.m_time > Time.m_staTime || !m_staInvokes.Contains(inv))
                {
                    continue;
                }
                if (inv.m_rate > 0f)
                {
                    inv.m_time += inv.m_rate;
                }
                else
                {
                    m_staInvokes.Remove(inv);
                }
                object result;
                if (!TryCall(inv.m_owner, inv.m_method, null, false, out result))
                {
                    Debug.LogError("Trying to Invoke method: " + inv.m_owner.GetType().Name + "." + inv.m_method + " couldn't be called.");
                }
            }
        }

        // ================= 协程 =================

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.m_activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_methodName = methodName };
            co.m_stack.Push(routine);
            m_staCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in m_staCoroutines)
            {
                if (co.m_owner == (object)owner && match(co))
                {
                    co.m_done = true;
                }
            }
        }

        // 运行到下一个 yield；yield 出的 IEnumerator 作为嵌套协程压栈
        private static void Step(Coroutine co)
        {
            while (co.m_stack.Count > 0 && !co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    co.m_done = true;
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = wait;
                co.m_waitFrame = Time.m_staFrameCount;
                if (wait is WaitForSeconds seconds)
                {
                    co.m_waitUntil = Time.m_staTime + seconds.m_seconds;
                }
                return;
            }
            co.m_done = true;
        }

        private static bool IsReady(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForSeconds _:
                    return Time.m_staTime >= co.m_waitUntil && Time.m_staFrameCount > co.m_waitFrame;
                case Coroutine other:
                    return other.m_done;
                case WWW www:
                    return www.isDone;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    // Any other yielded value, null included, resumes on the next frame after
                    // Update, where Unity resumes end-of-frame and fixed-update waits at their own
                    // points in the frame.
                    return Time.m_staFrameCount > co.m_waitFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in m_staCoroutines.ToArray())
            {
                if (co.m_owner.m_destroyed)
                {
                    co.m_done = true;
                }
                if (!co.m_done && IsReady(co))
                {
                    Step(co);
                }
            }
            m_staCoroutines.RemoveAll(c => c.m_done);
        }

        // ================= 销毁 =================

        internal static void QueueDestroy(Object obj, float time)
        {
            m_staDestroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    SendDestroyMessages(mb);
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_dying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        SendDestroyMessages(mb);
                    }
                }
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
            {
                parent.m_children.Remove(go.m_transform);
            }
            else
            {
                RemoveRoot(go);
            }
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                g.m_activeInHierarchy = false;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
        }

        private static void SendDestroyMessages(MonoBehaviour mb)
        {
            if (mb.m_enableSent)
            {
                mb.m_enableSent = false;
                Message(mb, "OnDisable");
            }
            if (mb.m_awoken)
            {
                Message(mb, "OnDestroy");
            }
            mb.m_destroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                Collect(child.gameObject, tree);
            }
        }

        // ================= Instantiate：深拷贝对象树 =================

        // 拷贝对象树与组件（MemberwiseClone），再把指向树内对象/组件的字段改指向拷贝；拷贝随后像 Unity 那样 Awake、OnEnable
        internal static Object CloneObject(Object original, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.CloneMembers();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform))
                {
                    RemapFields(c, map);
                    ComponentAdded(c);
                }
            }
            if (place != null)
            {
                place(copy.m_transform);
            }
            AddRoot(copy);
            copy.RefreshActive();
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.m_placeholder, true);
            dst.m_asset = false;
            dst.m_activeInHierarchy = false;
            dst.m_activeSelf = src.m_activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            dst.m_transform.localPosition = src.m_transform.localPosition;
            dst.m_transform.localRotation = src.m_transform.localRotation;
            dst.m_transform.localScale = src.m_transform.localScale;
            if (parent != null)
            {
                dst.m_transform.m_parent = parent;
                parent.m_children.Add(dst.m_transform);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component cc = (Component)c.CloneMembers();
                cc.m_gameObject = dst;
                if (cc is MonoBehaviour mb)
                {
                    mb.m_awoken = mb.m_started = mb.m_enableSent = false;
                }
                dst.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                CopyTree(child.gameObject, dst.m_transform, map);
            }
            return dst;
        }

        // 委托不随拷贝（Unity 不序列化委托）；数组、List、Dictionary 拷一份，不与原对象共用
        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every declared instance field is visited, private and non-serialized ones
                // included, so their references into the copied tree are remapped as well; Unity's
                // Instantiate carries over only serialized fields.
                foreach (FieldInfo f in t.GetFields(CST_MEMBERS))
                {
                    object value = f.GetValue(c);
                    // Readonly fields are left as cloned, so a readonly array or list stays shared
                    // with the original, where a Unity clone would get a fresh value from the
                    // field initializer.
                    if (value == null || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (value is Delegate)
                    {
                        f.SetValue(c, null);
                    }
                    else if (value is Object o)
                    {
                        Object mapped;
                        if (map.TryGetValue(o, out mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        RemapList(copy, map);
                        f.SetValue(c, copy);
                    }
                    else if (value.GetType().IsGenericType)
                    {
                        Type g = value.GetType().GetGenericTypeDefinition();
                        Type[] args = value.GetType().GetGenericArguments();
                        // Dictionary fields are copied with their contents too, though Unity does
                        // not serialize dictionaries and its clone would not carry those contents
                        // over.
                        Type source = g == typeof(List<>) ? typeof(IEnumerable<>).MakeGenericType(args)
                            : g == typeof(Dictionary<,>) ? typeof(IDictionary<,>).MakeGenericType(args) : null;
                        if (source != null)
                        {
                            object copy = value.GetType().GetConstructor(new[] { source }).Invoke(new[] { value });
                            if (copy is IList list)
                            {
                                RemapList(list, map);
                            }
                            f.SetValue(c, copy);
                        }
                    }
                }
            }
        }

        private static void RemapList(IList list, Dictionary<Object, Object> map)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Object mapped;
                if (list[i] is Object o && map.TryGetValue(o, out mapped))
                {
                    list[i] = mapped;
                }
            }
        }

        // ================= 占位对象 =================

        internal static GameObject CreatePlaceholder(string name)
        {
            return new GameObject(name, true, true);
        }

        // Resources 路径的占位预制体：以末段命名，带上 RegisterPrefab 登记的组件；
        // 登记的子对象先建好，根上脚本接引用字段时找到的就是登记的脚本（字段类型是其基类时也一样）
        internal static GameObject CreatePrefab(string path)
        {
            GameObject go = CreatePlaceholder(path.Substring(path.LastIndexOf('/') + 1));
            go.m_placeholder = !m_staContainerPrefabs.Contains(path);
            // 子对象先建好, 根上脚本的引用字段连到它们已有的组件 (而不是另补一个)
            Type[] types;
            m_staPrefabs.TryGetValue(path, out types);
            m_staPrefabRootTypes = types;
            m_staPrefabReferences.TryGetValue(path, out m_staPrefabRefs);
            List<SceneObject> objects;
            if (m_staPrefabObjects.TryGetValue(path, out objects))
            {
                foreach (SceneObject so in objects)
                {
                    GameObject child = go.m_transform.Find(so.m_path).gameObject;
                    child.m_placeholder = !m_staContainerPrefabs.Contains(path + "/" + so.m_path);
                    foreach (Type t in so.m_components)
                    {
                        child.AddComponent(t);
                    }
                    child.SetActive(so.m_active);
                }
            }
            m_staPrefabRootTypes = null;
            if (types != null)
            {
                foreach (Type t in types)
                {
                    go.AddComponent(t);
                }
                LinkRootFields(go, types);
            }
            m_staPrefabRefs = null;
            List<SceneReference> references;
            if (m_staPrefabReferences.TryGetValue(path, out references))
            {
                foreach (SceneReference r in references)
                {
                    GameObject owner = r.m_owner.Length == 0 ? go : go.m_transform.Find(r.m_owner).gameObject;
                    SetReference(owner, r.m_field, go.m_transform.Find(r.m_path).gameObject);
                }
            }
            Action<GameObject> init;
            if (m_staPrefabInits.TryGetValue(path, out init))
            {
                init(go);
            }
            return go;
        }

        // 组件所在对象 (预制体根下的路径, 根为 "") 的这个字段登记了引用
        private static bool IsPrefabReference(Transform owner, string field)
        {
            if (m_staPrefabRefs == null)
            {
                return false;
            }
            string path = string.Empty;
            for (Transform t = owner; t.m_parent != null; t = t.m_parent)
            {
                path = path.Length == 0 ? t.gameObject.name : t.gameObject.name + "/" + path;
            }
            return m_staPrefabRefs.Exists(r => r.m_owner == path && r.m_field == field);
        }

        // 子对象脚本里空着的, 指向根上脚本的序列化字段 (如格子所属的面板) 连到根上的
        private static void LinkRootFields(GameObject root, Type[] types)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.gameObject == root)
                {
                    continue;
                }
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(CST_MEMBERS))
                    {
                        if (f.GetValue(mb) == null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsDefined(typeof(HideInInspector), false)
                            && typeof(Component).IsAssignableFrom(f.FieldType) && Array.Exists(types, r => f.FieldType.IsAssignableFrom(r)))
                        {
                            f.SetValue(mb, root.GetComponent(f.FieldType));
                        }
                    }
                }
            }
        }

        internal static Transform CreatePlaceholderChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, true, true);
            go.m_asset = parent.gameObject.m_asset;
            go.m_activeInHierarchy = false;
            go.m_transform.m_parent = parent;
            parent.m_children.Add(go.m_transform);
            go.RefreshActive();
            return go.m_transform;
        }

        internal static bool CanAddToPlaceholder(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (!m_staTypes.TryGetValue(name, out found))
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name);
                    if (found != null)
                    {
                        break;
                    }
                }
                m_staTypes[name] = found;
            }
            return found;
        }

        // 代替缺失的预制体与场景的连线：组件加到占位对象上时，空着的序列化引用字段
        // （GameObject、Transform、具体组件类型）各得一个以字段命名的空白子对象，数组与 List 变为空的，字符串变为 ""
        internal static void WirePlaceholderFields(Component c)
        {
            Type type = c.GetType();
            if (!(c is MonoBehaviour) || m_staWiring.Contains(type) || m_staWiring.Count >= CST_MAX_WIRE_DEPTH)
            {
                return;
            }
            m_staWiring.Add(type);
            try
            {
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(CST_MEMBERS))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null
                            || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                        {
                            continue;
                        }
                        Type ft = f.FieldType;
                        // 可序列化的普通类 (如 [Serializable] 的协议数据) 的字段反序列化后不为空, 隐藏的也一样
                        if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            f.SetValue(c, Activator.CreateInstance(ft));
                            continue;
                        }
                        if (f.IsDefined(typeof(HideInInspector), false) || IsPrefabReference(c.transform, f.Name))
                        {
                            continue;
                        }
                        Component owner = CanAddToPlaceholder(ft) && ft.Assembly == type.Assembly ? InParents(c, ft) : null;
                        if (owner != null)
                        {
                            // 预制体里的脚本引用所在窗口 (自身或祖先对象) 上同一程序集的脚本
                            f.SetValue(c, owner);
                        }
                        else if (ft == typeof(string))
                        {
                            f.SetValue(c, string.Empty);
                        }
                        else if (ft.IsArray)
                        {
                            f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        }
                        else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                            || (ft.IsClass && ft.IsSerializable && !ft.IsGenericType && ft != typeof(object) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null))
                        {
                            // 可序列化的类: Unity 反序列化后这样的字段不为空
                            f.SetValue(c, Activator.CreateInstance(ft));
                        }
                        else if (m_staPrefabRootTypes != null && typeof(Component).IsAssignableFrom(ft) && Array.Exists(m_staPrefabRootTypes, r => ft.IsAssignableFrom(r)))
                        {
                            // 指向预制体根上的脚本: 根上脚本加上后再连 (见 CreatePrefab)
                        }
                        else if (m_staWiring.Contains(ft))
                        {
                            // 指向正在连线的上层组件（如面板引用所在的窗口）
                            for (Transform up = c.transform.parent; up != null && f.GetValue(c) == null; up = up.parent)
                            {
                                List<Component> found = up.gameObject.FindComponents(ft, false, true);
                                f.SetValue(c, found.Count > 0 ? found[0] : null);
                            }
                        }
                        else if (ft == typeof(GameObject) || ft == typeof(Transform)
                            || (CanAddToPlaceholder(ft) && !m_staRuntimeScripts.Exists(r => r.IsAssignableFrom(ft))))
                        {
                            Transform child = FindDescendant(c.transform, f.Name) ?? c.transform.Find(f.Name);
                            f.SetValue(c, ft == typeof(GameObject) ? child.gameObject : ft == typeof(Transform) ? child : (object)child.gameObject.GetComponent(ft));
                        }
                        else if (typeof(Component).IsAssignableFrom(ft))
                        {
                            // 抽象类型的字段：同名子对象已带着它的子类组件时（登记的预制体子对象）连上它
                            Transform child = c.transform.m_children.Find(ch => ch.name == f.Name);
                            if (child != null)
                            {
                                f.SetValue(c, child.gameObject.GetComponent(ft));
                            }
                        }
                    }
                }
            }
            finally
            {
                m_staWiring.Remove(type);
            }
        }

        // 引用可指向下面几层的分组对象 (没有脚本的对象) 里: 先找已有的同名后代
        private static Transform FindDescendant(Transform parent, string name)
        {
            foreach (Transform child in parent.m_children)
            {
                Transform found = child.name == name ? child
                    : child.gameObject.m_components.Exists(c => c is MonoBehaviour) ? null : FindDescendant(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static Component InParents(Component self, Type type)
        {
            for (Transform t = self.transform; t != null; t = t.m_parent)
            {
                foreach (Component c in t.gameObject.m_components)
                {
                    if (c != self && !c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
