/*
 * Lists the items that make up an outfit. The request names the outfit and the player, and the
 * response returns the player's items in that outfit. Each class calls its base first, then writes
 * or reads its own fields in a fixed order.
 */
using System.Collections.Generic;

public class GSFGetOutfitItemsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerAvatarOutfitID;
        public GSFOID playerID;

        public GSFRequest(GSFOID playerAvatarOutfitID, GSFOID playerID) {
            this.playerAvatarOutfitID = playerAvatarOutfitID;
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The outfit identifier goes out before the player identifier. Both are GSFOID, so
            // DeserializeMembers must keep this order or the two values would silently trade
            // places.
            output.Write(this.playerAvatarOutfitID);
            output.Write(this.playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerAvatarOutfitID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerItem> outfitItems;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.outfitItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Read as a list of GSFPlayerItem, after the inherited members.
            this.outfitItems = input.ReadObjectList<GSFPlayerItem>();
        }
    }
    #endregion
}
