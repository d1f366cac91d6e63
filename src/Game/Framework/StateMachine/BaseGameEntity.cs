/*
 * Base MonoBehaviour for state-machine entities. SetId takes the next number from a static
 * counter, and HandleMessage returns false until a subclass overrides it.
 */
using UnityEngine;

namespace MyStateMachine
{
    // 游戏实体基类: 带唯一 ID, 可接收 Telegram 消息
    public class BaseGameEntity : MonoBehaviour
    {
        // 0 留给非实体发送者 (系统/界面)
        private static long m_staNextId = 1;

        private long m_id;

        public void SetId()
        {
            // Each call takes a fresh number, so calling SetId again changes the entity's id.
            m_id = m_staNextId++;
        }

        public long GetId()
        {
            return m_id;
        }

        // 每帧更新, 子类在此驱动状态机
        public virtual void Update()
        {
        }

        public virtual bool HandleMessage(Telegram telegram)
        {
            return false;
        }
    }
}
