/*
 * ProtoBuf contract wrapping a list of TrainingItem entries under tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetTrainingsSC
    {
        [ProtoMember(1)]
        public List<TrainingItem> items = new List<TrainingItem>();
    }
}
