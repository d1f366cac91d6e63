// 窗口栈发给窗口的消息（KKUIWindow.MsgProc）
public enum KKMsgID
{
    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order, so inserting a member renumbers those
    /// after it.
    /// </summary>
    E_MSG_ID_CREATE,
    E_MSG_ID_CLOSE,
    E_MSG_ID_FOCUSIN,
    E_MSG_ID_FOCUSOUT,
}
