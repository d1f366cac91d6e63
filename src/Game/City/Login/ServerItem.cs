/*
 * Protobuf contract for one selectable server; kkServerSelect groups these by section and, once
 * one is picked, uses its srvUrl as the request address.
 */
using ProtoBuf;

// 游戏服务器条目（登录服 10001/10002 下发）
[ProtoContract]
public class ServerItem
{
    [ProtoMember(1)]
    public string maintainText;
    [ProtoMember(2)]
    public bool recommend;
    [ProtoMember(3)]
    public int section;
    [ProtoMember(4)]
    public int srvId;
    [ProtoMember(5)]
    public string srvName;
    [ProtoMember(6)]
    public string srvUrl;
    [ProtoMember(7)]
    public int state;
}
