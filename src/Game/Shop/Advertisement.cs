/*
 * Protobuf record pairing an int desplayType with a string url, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    // 公告：图片地址和显示方式（1 图片 2 文字）
    [ProtoContract]
    public class Advertisement
    {
        [ProtoMember(1)]
        public int desplayType;
        [ProtoMember(2)]
        public string url;
    }
}
