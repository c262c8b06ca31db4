/*
 * Holds the request and reply for an avatar's items. The request sends two GSFOIDs, the avatar ID
 * and then the player ID, and the reply returns a GSFPlayerItem list. Each class writes its base
 * members first and reads its fields in the same order.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAvatarItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerAvatarID;
        public GSFOID playerID;

        public GSFRequest(GSFOID playerAvatarID, GSFOID playerID)
        {
            this.playerAvatarID = playerAvatarID;
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Both IDs have the same type, so swapping these two writes would silently swap the
            // values on the reading side.
            output.Write(playerAvatarID);
            output.Write(playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // Reads the avatar ID first and the player ID second, matching SerializeMembers.
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerItem> avatarItems;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(avatarItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            avatarItems = input.ReadObjectList<GSFPlayerItem>();
        }
    }
}
