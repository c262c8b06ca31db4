/*
 * Returns player avatars by birthday. The request adds no fields to its base, and the response
 * carries a list of avatars that is written and read after the inherited members.
 */
using System.Collections.Generic;

public class GSFGetPlayerAvatarsByBirthdaySvc : GSFClientService {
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
        public List<GSFPlayerAvatar> avatars;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.avatars);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // A typed list of GSFPlayerAvatar, read at the position where the writer put it.
            this.avatars = input.ReadObjectList<GSFPlayerAvatar>();
        }
    }
    #endregion
}
