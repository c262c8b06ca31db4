using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's GetYardItemsSvc function.
/// </summary>
public class GSFGetYardItemsSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's GetYardItemsSvc function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The ID of the player whose yard items are requested. It goes on the wire right after the
        /// base request fields.
        /// </summary>
        public GSFOID playerID;
        /// <summary>
        /// Create an instance of the GetYardItems request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID playerID)
        {
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // This single field must stay in step with the ReadObject call in DeserializeMembers.
            output.Write(playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response object for the QB's GetYardItems function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The yard items come back as one list, read with ReadObjectList.
        /// </summary>
        public List<GSFPlayerItem> yardItems;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The whole list is written in one call. DeserializeMembers reads it back as a list of
            // GSFPlayerItem.
            output.Write(yardItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            yardItems = input.ReadObjectList<GSFPlayerItem>();
        }
    }
}
