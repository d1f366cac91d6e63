/*
 * Declared in the global namespace rather than LocalDataProto; it holds one int experience value.
 */
using ProtoBuf;

// 玩家等级经验
[ProtoContract]
public class KKLocalUserLvExpInfo
{
    [ProtoMember(1)]
    public int m_exp;
}
