/*
 * ProtoBuf contract with two int id lists and a bool skipGuide.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GuideInfoSC
    {
        [ProtoMember(1)]
        public List<int> guideIds = new List<int>();
        /// <summary>
        /// Only tag 2 goes on the wire, so the member name can change without breaking peers.
        /// </summary>
        [ProtoMember(2)]
        public List<int> setpIds = new List<int>();
        [ProtoMember(3)]
        public bool skipGuide;
    }
}
