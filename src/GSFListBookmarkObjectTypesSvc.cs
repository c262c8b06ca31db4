using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's ListBookmarkObjectTypes function.
/// </summary>
public class GSFListBookmarkObjectTypesSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's ListBookmarkObjectTypes function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Create an instance of the ListBookmarkObjectTypes request with unique client ID.
        /// </summary>
        public GSFRequest()
        {
        }
    }

    /// <summary>
    /// The response object for the QB's ListBookmarkObjectTypes function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// All bookmark object types. The request takes no filter.
        /// </summary>
        public List<GSFBookmarkObjectType> bookmarkObjectTypes;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // This list is the only payload after the base response fields.
            output.Write(bookmarkObjectTypes);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read as GSFBookmarkObjectType elements, matching what the server writes.
            bookmarkObjectTypes = input.ReadObjectList<GSFBookmarkObjectType>();
        }
    }
}
