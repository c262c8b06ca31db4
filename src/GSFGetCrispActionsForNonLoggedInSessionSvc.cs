/*
 * Request and response pair for fetching GSFCrispAction entries for a given player. Unlike
 * GSFGetCrispActionsSvc, whose request is empty, this request carries the player ID explicitly and
 * serializes it after its base members. The response returns the actions as a list.
 */
using System.Collections.Generic;

public class GSFGetCrispActionsForNonLoggedInSessionSvc : GSFClientService {
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerID;

        public GSFRequest(GSFOID playerID) {
            this.playerID = playerID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // The player ID is read right after the base members, which is the position where
            // SerializeMembers writes it.
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFCrispAction> crispActions;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(crispActions);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            crispActions = input.ReadObjectList<GSFCrispAction>();
        }
    }
}
