/*
 * A protobuf-net record with three tagged fields: position text, a type number and drop-display
 * text.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 冠军之路积分宝箱
    [ProtoContract]
    public class KKChampionChestInfo
    {
        [ProtoMember(1)]
        public string m_chestPos;   // "x;y;z"
        [ProtoMember(2)]
        public int m_chestType;     // 1 普通 2 高级
        [ProtoMember(3)]
        public string m_dorpShow;   // 掉落展示，";"分隔
    }
}
