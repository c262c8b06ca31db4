/*
 * Holds the request and reply for fetching avatar images. The request sends a list of avatar
 * GSFOIDs, and the reply returns a GSFPlayerAvatarImage list. Each class writes after its base
 * members and reads in the same order.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAvatarImagesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public List<GSFOID> playerAvatarIDs;

        public GSFRequest(List<GSFOID> playerAvatarIDs)
        {
            // The list is kept by reference, not copied.
            this.playerAvatarIDs = playerAvatarIDs;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerAvatarIDs);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerAvatarIDs = input.ReadObjectList<GSFOID>();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerAvatarImage> playerAvatarImages;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerAvatarImages);
        }

        /// <summary>
        /// The element type read here must match what the sender wrote for this position.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Nothing here ties the number of images to the number of IDs requested.
            playerAvatarImages = input.ReadObjectList<GSFPlayerAvatarImage>();
        }
    }
}
