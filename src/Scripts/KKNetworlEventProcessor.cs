/*
 * Dispatches server responses to handlers registered per message type. AddEvent stores the
 * delegate in a Processer<T> keyed by the type id, and Process looks it up. The processer
 * deserializes the payload into a T when the response code is 0, or passes default(T) for an error
 * code. If the handler returns false or throws and the code is non-zero, the response's error
 * message is shown in a popup.
 */
using System;
using System.Collections.Generic;

using KKNetworkProtocol;

public class NetworlEventProcessor
{
    public delegate bool Func<T>(KKProtocol.RspMsgCntx msgCtx, T msg);

    protected interface IProcesser
    {
        bool Action(int msgType, KKProtocol.RspMsgCntx msgCtx);
    }

    protected struct Processer<T> : IProcesser where T : new()
    {
        public Func<T> action;

        public bool Action(int msgType, KKProtocol.RspMsgCntx msgCtx)
        {
            if (msgCtx.code != 0)
            {
                return action(msgCtx, default(T));
            }

            // For a class, default(T) is null, so a new T is created; for a struct, the boxed
            // default is not null and is used directly.
            T defaultValue = default(T);
            T msg = (defaultValue != null) ? defaultValue : new T();

            KKProtocol.PBDeserialize<T>(msg, msgCtx.cmd);

            return action(msgCtx, msg);
        }
    }

    protected Dictionary<int, IProcesser> actionMap = new Dictionary<int, IProcesser>();

	public NetworlEventProcessor()
	{
	}

    public bool AddEvent<T>(int msgType, Func<T> action) where T : new()
    {
		Processer<T> pro;
		pro.action = action;
		// Dictionary.Add throws on a msgType that is already registered, so a handler must be
		// removed before another is added for that type; otherwise the method returns true.
		actionMap.Add( msgType, pro);
	    return true;
    }

    public void RemoveEvent(int msgType)
    {
        actionMap.Remove(msgType);
    }

    public bool Process(KKProtocol.RspMsgCntx msgCtx)
    {
        ProtocolId msgType = msgCtx.msgType;
        // Unregistered types return false without any popup, even on an error code.
        if (!actionMap.ContainsKey((int)msgType))
        {
            return false;
        }

        var proc = actionMap[(int)msgType];
        if (proc == null)
        {
            return false;
        }
        // A throwing handler is logged and then treated like one that returned false.
        try
        {
            bool ret = proc.Action((int)msgType, msgCtx);
            if (ret)
            {
                return ret;
            }
        } 
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex);
        }

        if (msgCtx.code != 0)
        {
            var errMsg = KKProtocol.GetErrorMsg(msgCtx.cmd);
            KKPopupWindow.ShowPopupWindow(errMsg.msg);
        }
        return false;
    }
}
