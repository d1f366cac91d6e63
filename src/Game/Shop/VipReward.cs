/*
 * Protobuf record pairing a VIP id with its drop item and state.
 */
using ProtoBuf;
using protocol;

// VIP 等级礼包：领取状态 0 未领 1 已领
[ProtoContract]
public class VipReward
{
    [ProtoMember(1)]
    public DropItems dropItem;
    [ProtoMember(2)]
    public int state;
    [ProtoMember(3)]
    public int vipId;
}
