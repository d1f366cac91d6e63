// 协议信封 (HTTP 与 TCP 相同, 全部用 protobuf-net 编码):
//   请求 ReqMsgCntx { 1: int msgType (ProtocolId), 2: string session, 3: bytes cmd (请求消息体, 如 LoginCS) }
//     HTTP: 信封作为 POST 体发往 URL (账号服务器 id 10001/10002/10007/16001/21000 发往 KKPlatformDataMgr.GetLoginUrl(),
//           其余发往 HttpMgr.m_staCmdUrl, 即服务器列表 ServerItem.srvUrl); session 为最近一次回包给出的会话串, 没有时为空.
//     消息体为 int 时 (如 1005 的 0) 编码成只有 1 号字段的 protobuf 消息.
//   回包: HTTP 响应体是 RspMsgCntx 的列表 (protobuf-net 的 List<RspMsgCntx>, 即重复的 1 号字段):
//     RspMsgCntx { 1: int msgType, 2: int code (0 成功), 3: bytes cmd (成功时为回包消息, 失败时为 ErrSC), 4: string session }
//     第一个是对请求的回包, 其后是服务器推送 (各自的 msgType); session 非空时客户端记下, 之后每个请求带上.
//     会话失效时推送 E_SESSION_EXPIRED_101 (code 0).
//   TCP (实时 PVP): 每帧 = 4 字节大端长度 + 一个信封; 客户端发 ReqMsgCntx, 服务器发 RspMsgCntx.
//     连接后客户端先发 { msgType = 10001 (E_REAL_PVP_LOGIN_SERVER_10001), session = 匹配结果里的 token }.
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using protocol;

namespace KKNetworkProtocol
{
    public static class KKProtocol
    {
        public enum MsgCode
        {
            E_ACTION_SUCCESS = 0,
        }

        [ProtoContract]
        public class ReqMsgCntx
        {
            [ProtoMember(1)]
            public ProtocolId msgType;
            [ProtoMember(2)]
            public string session;
            [ProtoMember(3)]
            public byte[] cmd;
        }

        [ProtoContract]
        public class RspMsgCntx
        {
            [ProtoMember(1)]
            public ProtocolId msgType;
            [ProtoMember(2)]
            public int code;
            [ProtoMember(3)]
            public byte[] cmd;
            [ProtoMember(4)]
            public string session;
        }

        public static byte[] PBSerialize<T>(T msg)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize(ms, msg);
                return ms.ToArray();
            }
        }

        // 把 data 合并进已有的 instance
        public static void PBDeserialize<T>(T instance, byte[] data)
        {
            if (data == null)
            {
                return;
            }
            using (MemoryStream ms = new MemoryStream(data))
            {
                Serializer.Merge(ms, instance);
            }
        }

        public static ErrSC GetErrorMsg(byte[] data)
        {
            ErrSC err = new ErrSC();
            PBDeserialize(err, data);
            return err;
        }

        public static List<RspMsgCntx> ParseRspList(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return Serializer.Deserialize<List<RspMsgCntx>>(ms);
            }
        }
    }
}
