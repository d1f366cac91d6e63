// Stand-in for the Unity engine: UnityEngine.Object (names, ids, Instantiate, Destroy, the "destroyed is null" rule).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int m_staNextId;

        internal int m_id = ++m_staNextId;
        internal bool m_destroyed;
        private string m_name = string.Empty;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // 已销毁（组件还有: 用 new 建出、不在任何 GameObject 上）
        internal virtual bool IsGone
        {
            get { return m_destroyed; }
        }

        // 与 Unity 相同：已销毁的对象与 null 相等
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsGone;
            bool bNull = ReferenceEquals(b, null) || b.IsGone;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        // ---------------- Instantiate ----------------

        public static Object Instantiate(Object original)
        {
            return EngineHost.CloneObject(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineHost.CloneObject(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.CloneObject(original, null);
        }

        // ---------------- Destroy ----------------

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                EngineHost.QueueDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                EngineHost.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
                return;
            }
            go.m_dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in EngineHost.RootObjects())
            {
                foreach (Component c in root.FindComponents(type, true, false))
                {
                    return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        internal Object CloneMembers()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_id = ++m_staNextId;
            copy.m_destroyed = false;
            return copy;
        }
    }
}
