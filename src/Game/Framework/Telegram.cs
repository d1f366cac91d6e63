// 实体间传递的消息 (由 MyStateMachine.EntityMessageManager 派发)
public class Telegram
{
    /// <summary>
    /// mSender is the sender's entity id and mReceiver the id that EntityManager resolves;
    /// mUserData is an untyped payload the handler must cast.
    /// </summary>
    public long mSender;
    public long mReceiver;
    public int mMsgId;
    public object mUserData;

    public Telegram(long sender, long receiver, int msgId, object userData)
    {
        mSender = sender;
        mReceiver = receiver;
        mMsgId = msgId;
        mUserData = userData;
    }
}
