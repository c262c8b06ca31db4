/*
 * Carries the reply to an online-status lookup whose request adds no fields of its own. The
 * response writes its inherited members first and then the status list, and the reader must
 * consume them in that same order so the list lands after the base fields.
 */
using System.Collections.Generic;

public class GSFGetOnlineStatusesSvc : GSFClientService {
    /*
    * Request
    */
    public class GSFRequest : GSFClientService.GSFRequest {
    }

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFOnlineStatus> onlineStatuses;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.onlineStatuses);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.onlineStatuses = input.ReadObjectList<GSFOnlineStatus>();
        }
    }
    #endregion
}
