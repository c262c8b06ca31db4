/*
 * Lists container types, selected by the isUserStore flag, and returns them as a list of container
 * type records. Base members come before each class's own field, both when written and when read.
 */
using System.Collections.Generic;

public class GSFGetPlayerContainerTypeSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public bool isUserStore;

        public GSFRequest(bool isUserStore) {
            this.isUserStore = isUserStore;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // Paired with ReadBool in DeserializeMembers. The flag is the request's only field of
            // its own.
            output.Write(this.isUserStore);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.isUserStore = input.ReadBool();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerContainerType> playerContainerTypes;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerContainerTypes);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObjectList yields a typed list of GSFPlayerContainerType, read after the
            // inherited members.
            this.playerContainerTypes = input.ReadObjectList<GSFPlayerContainerType>();
        }
    }
    #endregion
}
