/*
 * Delivers a telegram at once: it looks up the receiver id and calls its HandleMessage. Messages
 * to unknown receivers are dropped without notice, and the handled result is discarded.
 */
namespace MyStateMachine
{
    // 实体消息派发: 立即把 Telegram 交给接收者处理
    public static class EntityMessageManager
    {
        public static void SendMsg(long sender, long receiver, int msgId, object userData)
        {
            BaseGameEntity entity = EntityManager.Instance().GetEntityFromId(receiver);
            if (entity == null)
            {
                return;
            }
            entity.HandleMessage(new Telegram(sender, receiver, msgId, userData));
        }
    }
}
