/*
 * Lists the outfits belonging to a player's avatar. The request sends the avatar and player
 * identifiers, and the response returns a list of outfit records. Fields follow the inherited
 * members on the wire and are read back in the order they were written.
 */
using System.Collections.Generic;

public class GSFGetOutfitsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerAvatarID;
        public GSFOID playerID;

        public GSFRequest(GSFOID playerAvatarID, GSFOID playerID) {
            this.playerAvatarID = playerAvatarID;
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The avatar is written before the player. Both are GSFOID, so reading them in the
            // other order would raise no error but would put each identifier in the wrong field.
            output.Write(this.playerAvatarID);
            output.Write(this.playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerAvatarID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerAvatarOutfit> playerAvatarOutfits;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerAvatarOutfits);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerAvatarOutfits = input.ReadObjectList<GSFPlayerAvatarOutfit>();
        }
    }
    #endregion
}
