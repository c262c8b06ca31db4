/// <summary>
/// Looks up a parent building identifier. The request holds nothing beyond its inherited members,
/// and the response adds one GSFOID that is written and read after the base fields.
/// </summary>
public class GSFGetParentBuildingIDSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOID parentBuildingID;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.parentBuildingID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Cast back from the object that ReadObject returns.
            this.parentBuildingID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion
}
