/*
 * Protobuf group pairing a detector type and its item id with the creatures it finds; the target
 * list starts out empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 一种探测器可探测到的精灵（GetHuntSC.types）
    [ProtoContract]
    public class HuntType
    {
        [ProtoMember(1)]
        public int type;                // DetectType
        [ProtoMember(2)]
        public int typeItemId;          // 探测器道具 id
        [ProtoMember(3)]
        public List<HuntTarget> targets = new List<HuntTarget>();
    }
}
