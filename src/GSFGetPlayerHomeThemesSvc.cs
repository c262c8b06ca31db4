/*
 * Returns the list of home themes. The request adds nothing to its base, and the response's list
 * is written and read after the inherited members.
 */
using System.Collections.Generic;

public class GSFGetPlayerHomeThemesSvc : GSFClientService {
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
        public List<GSFHomeTheme> homeThemes;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.homeThemes);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // A typed list of GSFHomeTheme, read at the position the writer used.
            this.homeThemes = input.ReadObjectList<GSFHomeTheme>();
        }
    }
    #endregion
}
