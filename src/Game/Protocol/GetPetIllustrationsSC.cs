/*
 * Holds an int list caughtPetIds and a string list petIds as fields 1 and 2. Both start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetPetIllustrationsSC
    {
        [ProtoMember(1)]
        public List<int> caughtPetIds = new List<int>();
        [ProtoMember(2)]
        public List<string> petIds = new List<string>();
    }
}
