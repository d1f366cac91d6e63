/*
 * Holds a list of ChallengeTarget entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChallengeTargetsSC
    {
        [ProtoMember(1)]
        public List<ChallengeTarget> targets = new List<ChallengeTarget>();
    }
}
