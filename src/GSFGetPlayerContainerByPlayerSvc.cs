/*
 * Fetches a player's containers. The request sends the player identifier and the isStore flag, and
 * the response returns a list of container records. Each class writes its base members first, then
 * its own fields in order, and reads them back the same way.
 */
using System.Collections.Generic;

public class GSFGetPlayerContainerByPlayerSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerID;
        public bool isStore;

        public GSFRequest(GSFOID playerID, bool isStore) {
            this.playerID = playerID;
            this.isStore = isStore;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerID);
            // The bool follows the identifier and is read with ReadBool, so it must stay a plain
            // bool on both sides.
            output.Write(this.isStore);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.isStore = input.ReadBool();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerContainer> playerContainers;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerContainers);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Read as a typed list of GSFPlayerContainer after the inherited members.
            this.playerContainers = input.ReadObjectList<GSFPlayerContainer>();
        }
    }
    #endregion
}
