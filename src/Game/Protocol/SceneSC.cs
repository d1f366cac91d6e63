/*
 * ProtoBuf contract with a sceneId, two strings, and PickupItem and PlayerSceneInfo lists.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SceneSC
    {
        [ProtoMember(1)]
        public string areaReceivedRewards;
        [ProtoMember(2)]
        public List<PickupItem> pickupItem = new List<PickupItem>();
        [ProtoMember(3)]
        public List<PlayerSceneInfo> playerSceneInfo = new List<PlayerSceneInfo>();
        /// <summary>
        /// recordSceneIds is one string, not a list, and this type defines no format for its
        /// contents.
        /// </summary>
        [ProtoMember(4)]
        public string recordSceneIds;
        [ProtoMember(5)]
        public int sceneId;
    }
}
