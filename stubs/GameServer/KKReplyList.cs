// 游戏服务器替身 (非原服务器): 一次请求的回包列表, 第一个是回包, 其后是推送 (信封格式见 KKProtocol)
using System.Collections.Generic;
using System.IO;
using KKNetworkProtocol;
using ProtoBuf;
using protocol;

public class KKReplyList
{
    public const int CST_ERROR_CODE = 1;

    public List<KKProtocol.RspMsgCntx> m_list = new List<KKProtocol.RspMsgCntx>();

    // msg 为 null 时回包没有消息体
    public void Add(ProtocolId msgType, object msg)
    {
        KKProtocol.RspMsgCntx rsp = new KKProtocol.RspMsgCntx();
        rsp.msgType = msgType;
        if (msg != null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(ms, msg);
                rsp.cmd = ms.ToArray();
            }
        }
        m_list.Add(rsp);
    }

    // 失败: code 不为 0, 消息体为 ErrSC
    public void Error(ProtocolId msgType, string text)
    {
        ErrSC err = new ErrSC();
        err.msg = text;
        Add(msgType, err);
        m_list[m_list.Count - 1].code = CST_ERROR_CODE;
    }

    // 会话放在最后加入的回包上
    public void SetSession(string session)
    {
        m_list[m_list.Count - 1].session = session;
    }

    public byte[] ToBytes()
    {
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, m_list);
            return ms.ToArray();
        }
    }
}
