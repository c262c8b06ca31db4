/*
 * Reads another player's relationships with NPCs within a zone. Unlike its sibling services, both
 * nested classes inherit from GSFUserService rather than GSFClientService, so the base calls write
 * and read that class's members before the ones here. The request sends the player and then the
 * zone identifier, and the response returns a list of relationship records.
 */
using System.Collections.Generic;

public class GSFGetOtherPlayerNpcRelationshipsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFUserService.GSFRequest {
        public GSFOID playerID;
        public GSFOID zoneID;

        public GSFRequest(GSFOID playerID, GSFOID zoneID) {
            this.playerID = playerID;
            this.zoneID = zoneID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerID);
            output.Write(this.zoneID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Reads player before zone, mirroring the write order in SerializeMembers. Both share
            // the GSFOID type, so swapping the order on one side would put each identifier into
            // the other field.
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.zoneID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFUserService.GSFResponse {
        public List<GSFNpcRelationship> relationships;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.relationships);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.relationships = input.ReadObjectList<GSFNpcRelationship>();
        }
    }
    #endregion
}
