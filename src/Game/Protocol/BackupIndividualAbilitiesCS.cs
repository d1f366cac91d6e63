/*
 * Request message carrying the long cardId whose individual abilities are backed up.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BackupIndividualAbilitiesCS
    {
        [ProtoMember(1)]
        public long cardId;
    }
}
