/*
 * Fetches a player's external sites. The request sends the player identifier, here named playerId,
 * and the response returns a list of external site records. Inherited members go first on the wire
 * and are read back first.
 */
using System.Collections.Generic;

public class GSFGetPlayerExternalSiteMapSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerId;

        public GSFRequest(GSFOID playerId) {
            this.playerId = playerId;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // DeserializeMembers reads this identifier right after the base members and casts it
            // from object to GSFOID.
            output.Write(this.playerId);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerId = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerExternalSite> playerExternalSiteList;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerExternalSiteList);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObjectList yields a typed list of GSFPlayerExternalSite.
            this.playerExternalSiteList = input.ReadObjectList<GSFPlayerExternalSite>();
        }
    }
    #endregion
}
