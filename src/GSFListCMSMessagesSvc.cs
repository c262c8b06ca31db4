using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Returns the response from the server to the ListCMSMessages function of the QB.
/// </summary>
public class GSFListCMSMessagesSvc : GSFClientService
{
    /// <summary>
    /// The request object for the ListCMSMessages function of the QB.
    /// </summary> 
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The categories to list canned messages from, sent as a list of object IDs.
        /// </summary>
        public List<GSFOID> messageCategories;

        /// <summary>
        /// Create an instance of the ListCMSMessages request with unique client ID.
        /// </summary>
        public GSFRequest(List<GSFOID> messageCategories)
        {
            this.messageCategories = messageCategories;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The list is written whole. An empty list still serializes as a list.
            output.Write(messageCategories);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read back as a GSFOID list, matching the element type that was written.
            messageCategories = input.ReadObjectList<GSFOID>();
        }
    }

    /// <summary>
    /// The response object for the ListCMSMessages function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Canned messages from the requested categories.
        /// </summary>
        public List<GSFCannedMessage> messages;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(messages);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // This is the only response field.
            messages = input.ReadObjectList<GSFCannedMessage>();
        }
    }
}
