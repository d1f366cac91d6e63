// Stand-in for the Unity engine: GameObject (components, activation, messages, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject around a component list that starts with the object's own
    /// Transform. It covers activation, component lookup, SendMessage and Find. Any change to
    /// activation first updates activeInHierarchy for the whole subtree and collects the objects
    /// that changed. Only then does it send activate or deactivate calls to their behaviours
    /// through EngineHost, and an object's loop stops if a handler flips that object's state.
    /// Objects that are not assets register with EngineHost as scene roots when they are built, and
    /// placeholder objects have missing parts supplied on demand.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_activeInHierarchy;
        // 占位对象：没有预制体与美术资源，缺的子节点与组件在用到时补上
        internal bool m_placeholder;
        // 资源（类似预制体）：不在场景中，不收消息
        internal bool m_asset;
        internal bool m_dontDestroy;
        internal bool m_dying;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool placeholder, bool asset)
        {
            this.name = name;
            m_placeholder = placeholder;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset)
            {
                EngineHost.AddRoot(this);
            }
            m_activeInHierarchy = !asset;
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeInHierarchy; }
        }

        public bool active
        {
            get { return m_activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            m_activeSelf = value;
            RefreshActive();
        }

        // 旧接口：自己和所有子孙一起设
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.SetActiveRecursively(state);
            }
            SetActive(state);
        }

        // 根据自身与父节点的状态更新 activeInHierarchy，并发送 Awake/OnEnable/OnDisable：
        // 像 Unity 那样先改好整棵子树的状态，再逐个发消息（Awake 时别的子节点已可找到）
        internal void RefreshActive()
        {
            List<GameObject> changed = new List<GameObject>();
            UpdateActive(changed);
            SendActive(changed);
        }

        // 场景载入：所有根对象先一起激活，再发消息
        internal static void ActivateRoots(List<GameObject> roots)
        {
            List<GameObject> changed = new List<GameObject>();
            foreach (GameObject go in roots)
            {
                go.m_activeSelf = true;
                go.UpdateActive(changed);
            }
            SendActive(changed);
        }

        private static void SendActive(List<GameObject> changed)
        {
            foreach (GameObject go in changed)
            {
                bool now = go.m_activeInHierarchy;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (go.m_activeInHierarchy != now)
                    {
                        break;
                    }
                    if (c is Behaviour b && !b.m_destroyed)
                    {
                        if (now)
                        {
                            EngineHost.Activate(b);
                        }
                        else
                        {
                            EngineHost.Deactivate(b);
                        }
                    }
                }
            }
        }

        private void UpdateActive(List<GameObject> changed)
        {
            Transform parent = m_transform.m_parent;
            bool now = m_activeSelf && !m_asset && !m_destroyed && (parent == null || parent.gameObject.m_activeInHierarchy);
            if (now == m_activeInHierarchy)
            {
                return;
            }
            m_activeInHierarchy = now;
            changed.Add(this);
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.UpdateActive(changed);
            }
        }

        // ---------------- 组件 ----------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AttachComponent(NewComponent(componentType));
        }

        // 脚本没有无参构造时 Unity 不调用它的构造: 建出未初始化的对象, 只跑最近的有无参构造的基类的构造
        private static Component NewComponent(Type type)
        {
            const BindingFlags CST_CTOR = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(CST_CTOR, null, Type.EmptyTypes, null) != null)
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            Component c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Type baseType = type.BaseType;
            while (baseType.GetConstructor(CST_CTOR, null, Type.EmptyTypes, null) == null)
            {
                baseType = baseType.BaseType;
            }
            baseType.GetConstructor(CST_CTOR, null, Type.EmptyTypes, null).Invoke(c, null);
            return c;
        }

        internal Component AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (m_placeholder)
            {
                EngineHost.WirePlaceholderFields(c);
            }
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return GetComponent(typeof(T)) is T t ? t : default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // On a placeholder object, a missing component is added here whenever EngineHost
            // allows its type, so this lookup can create a component. Unity's GetComponent returns
            // null in that case and never adds anything.
            return m_placeholder && EngineHost.CanAddToPlaceholder(type) ? AddComponent(type) : null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            // On a placeholder, an unmatched name is resolved to a type and passed to
            // GetComponent(Type), which may add the component. Unity returns null when no attached
            // component has that name.
            Type t = m_placeholder ? EngineHost.FindType(type) : null;
            return t != null ? GetComponent(t) : null;
        }

        public T GetComponentInChildren<T>()
        {
            List<Component> found = FindComponents(typeof(T), true, false);
            // For placeholders this falls back to inactive children and then to GetComponent<T>,
            // which may create the component. Unity returns null when no active object in the
            // subtree holds one.
            if (found.Count == 0 && m_placeholder)
            {
                found = FindComponents(typeof(T), true, true);
                if (found.Count == 0)
                {
                    return GetComponent<T>();
                }
            }
            return found.Count > 0 && found[0] is T t ? t : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return ToArray<T>(FindComponents(typeof(T), true, includeInactive));
        }

        public T[] GetComponents<T>()
        {
            return ToArray<T>(FindComponents(typeof(T), false, true));
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                foreach (Component c in t.gameObject.m_components)
                {
                    if (!c.m_destroyed && c is T found)
                    {
                        return found;
                    }
                }
            }
            // 没有祖先挂着它时为 null (如 Unity; 占位对象也不补)
            return default(T);
        }

        internal List<Component> FindComponents(Type type, bool deep, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectComponents(type, deep, includeInactive, result);
            return result;
        }

        private void CollectComponents(Type type, bool deep, bool includeInactive, List<Component> result)
        {
            if (m_destroyed || (!includeInactive && !m_activeInHierarchy && !m_asset))
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            if (deep)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    child.gameObject.CollectComponents(type, true, includeInactive, result);
                }
            }
        }

        private static T[] ToArray<T>(List<Component> list)
        {
            T[] array = new T[list.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = (T)(object)list[i];
            }
            return array;
        }

        // ---------------- 消息 ----------------

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!m_activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    received |= EngineHost.SendMsg(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        // ---------------- 查找 ----------------

        // 按名字或路径找场景中激活的对象；路径的后段交给 Transform.Find（占位对象下会补出缺的子节点）
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            // 先找确实存在的路径 (同名的对象可有多个); 都没有时才在第一个同名对象下补出占位子对象
            if (slash >= 0)
            {
                foreach (GameObject root in EngineHost.RootObjects())
                {
                    GameObject found = root.FindExistingPath(first, path.Substring(slash + 1), fromRoot);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            foreach (GameObject root in EngineHost.RootObjects())
            {
                GameObject head = fromRoot ? (root.name == first && root.m_activeInHierarchy ? root : null) : root.FindActiveByName(first);
                if (head == null)
                {
                    continue;
                }
                if (slash < 0)
                {
                    return head;
                }
                Transform t = head.m_transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.m_activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private GameObject FindExistingPath(string first, string rest, bool rootOnly)
        {
            if (!m_activeInHierarchy)
            {
                return null;
            }
            if (name == first)
            {
                Transform t = m_transform.Find(rest, false);
                if (t != null && t.gameObject.m_activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            if (!rootOnly)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    GameObject found = child.gameObject.FindExistingPath(first, rest, false);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private GameObject FindActiveByName(string n)
        {
            if (!m_activeInHierarchy)
            {
                return null;
            }
            if (name == n)
            {
                return this;
            }
            foreach (Transform child in m_transform.m_children)
            {
                GameObject found = child.gameObject.FindActiveByName(n);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
