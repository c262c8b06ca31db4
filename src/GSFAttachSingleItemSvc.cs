/// <summary>
/// Defines the request and response messages for a client service call that attaches a child item
/// to a parent under an ordinal. A caller builds GSFRequest with both GSFOIDs and the ordinal. The
/// protocol layer calls SerializeMembers to write the request and DeserializeMembers to fill
/// GSFResponse from the reply. Each message writes its base members first and then its own fields
/// in a fixed order, and reads them back in that same order.
/// </summary>
public class GSFAttachSingleItemSvc : GSFClientService {
    public GSFAttachSingleItemSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID parentID;
        public GSFOID childItem;
        public int ordinal;
        public GSFRequest(GSFOID parentID, GSFOID childItem, int ordinal) {
            this.parentID = parentID;
            this.childItem = childItem;
            this.ordinal = ordinal;
        }
        /// <summary>
        /// The input reads values by position, so this write order must match DeserializeMembers
        /// exactly. Swapping two writes would shift every later value.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(parentID);
            output.Write(childItem);
            output.Write(ordinal);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
            childItem = (GSFOID)input.ReadObject(typeof(GSFOID));
            ordinal = input.ReadInt();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOID parentID;
        public GSFOID childItem;
        public int ordinal;
        public int ordinalUpd;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(parentID);
            output.Write(childItem);
            output.Write(ordinal);
            // ordinalUpd comes after the echoed ordinal, and both methods must keep it last.
            output.Write(ordinalUpd);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
            childItem = (GSFOID)input.ReadObject(typeof(GSFOID));
            ordinal = input.ReadInt();
            ordinalUpd = input.ReadInt();
        }
    }
}
