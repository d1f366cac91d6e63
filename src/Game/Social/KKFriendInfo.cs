/*
 * Protobuf record with one int, m_maxFriend, under tag 1.
 */
using ProtoBuf;

// 好友配置（userData.pb）
[ProtoContract]
public class KKFriendInfo
{
    [ProtoMember(1)]
    public int m_maxFriend;     //好友上限
}
