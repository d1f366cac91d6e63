// Stand-in for the Unity engine: trigger contacts (OnTriggerEnter/OnTriggerExit) between character controllers and trigger colliders, by axis-aligned bounds (a turned box by the bounds of the turned box).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class TriggerContacts
    {
        // 角色控制器的大小 (Unity 的默认值: 半径 0.5, 高 2, 中心在脚下)
        private static readonly Vector3 CST_CONTROLLER_HALF = new Vector3(0.5f, 1f, 0.5f);

        private static readonly List<Collider> m_staColliders = new List<Collider>();
        private static readonly List<KeyValuePair<Collider, Collider>> m_staTouching = new List<KeyValuePair<Collider, Collider>>();

        internal static void Add(Collider c)
        {
            m_staColliders.Add(c);
        }

        internal static void Clear()
        {
            m_staColliders.Clear();
            m_staTouching.Clear();
        }

        // 每帧移动之后: 角色控制器进入、离开触发器时, 双方的脚本各收到 OnTriggerEnter/OnTriggerExit (参数为对方的碰撞体)
        internal static void Step()
        {
            m_staColliders.RemoveAll(c => c.IsGone);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in m_staColliders.ToArray())
            {
                if (!(mover is CharacterController) || !Live(mover))
                {
                    continue;
                }
                foreach (Collider other in m_staColliders.ToArray())
                {
                    // 角色控制器不碰自己身下带着的触发器 (如角色的交互范围)
                    if (other == mover || !other.isTrigger || !Live(other) || Carried(mover, other) || !Overlap(mover, other))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(mover, other);
                    now.Add(pair);
                    if (!m_staTouching.Contains(pair))
                    {
                        m_staTouching.Add(pair);
                        Send(pair, "OnTriggerEnter");
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in m_staTouching.ToArray())
            {
                if (!now.Contains(pair))
                {
                    m_staTouching.Remove(pair);
                    if (!pair.Key.IsGone && !pair.Value.IsGone)
                    {
                        Send(pair, "OnTriggerExit");
                    }
                }
            }
        }

        private static bool Carried(Collider mover, Collider other)
        {
            Transform t = other.transform.parent;
            while (t != null && t != mover.transform)
            {
                t = t.parent;
            }
            return t != null;
        }

        private static bool Live(Collider c)
        {
            return c.enabled && c.gameObject.activeInHierarchy;
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
            if (!pair.Value.IsGone)
            {
                pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca, ha, cb, hb;
            Bounds(a, out ca, out ha);
            Bounds(b, out cb, out hb);
            // Contact here is an overlap of axis-aligned boxes on all three axes, so colliders
            // whose bounds meet count as touching even where their shapes don't, unlike Unity,
            // which tests the colliders' real shapes.
            return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        // 世界坐标的中心与半边长 (盒子计入旋转)
        private static void Bounds(Collider c, out Vector3 center, out Vector3 half)
        {
            Vector3 scale = c.transform.lossyScale;
            Vector3 localCenter = Vector3.zero;
            Vector3 localHalf;
            if (c is BoxCollider box)
            {
                localCenter = box.center;
                localHalf = box.size * 0.5f;
            }
            else if (c is CapsuleCollider capsule)
            {
                // A capsule counts here as a cube of its radius around the object's position,
                // ignoring its height, center and direction, whereas Unity tests the full capsule.
                localHalf = new Vector3(capsule.radius, capsule.radius, capsule.radius);
            }
            else if (c is CharacterController)
            {
                // Every character controller gets this fixed default size here, whatever its
                // radius, height or center are set to, unlike Unity, which uses those settings.
                localCenter = new Vector3(0f, CST_CONTROLLER_HALF.y, 0f);
                localHalf = CST_CONTROLLER_HALF;
            }
            else
            {
                localHalf = new Vector3(0.5f, 0.5f, 0.5f);
            }
            center = c.transform.position + Vector3.Scale(localCenter, scale);
            half = new Vector3(Mathf.Abs(localHalf.x * scale.x), Mathf.Abs(localHalf.y * scale.y), Mathf.Abs(localHalf.z * scale.z));
            if (c is BoxCollider)
            {
                // 盒子随物体转动: 中心转到世界里, 半边长取转过的盒子的外包盒
                Quaternion r = c.transform.rotation;
                center = c.transform.position + r * Vector3.Scale(localCenter, scale);
                half = Abs(r * new Vector3(half.x, 0f, 0f)) + Abs(r * new Vector3(0f, half.y, 0f)) + Abs(r * new Vector3(0f, 0f, half.z));
            }
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }
}
