/*
 * Holds two int lists, fristpay and fristpayNeedMoney, and an int fristpayMoney as fields 1 to 3.
 * Both lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FristPayEventSC
    {
        [ProtoMember(1)]
        public List<int> fristpay = new List<int>();
        [ProtoMember(2)]
        public int fristpayMoney;
        [ProtoMember(3)]
        public List<int> fristpayNeedMoney = new List<int>();
    }
}
