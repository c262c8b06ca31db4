using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's GetZoneMazes function.
/// </summary>
public class GSFGetZoneMazesSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's GetZoneMazes function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The search filter is sent as one serialized object rather than as loose fields.
        /// </summary>
        public GSFZoneMazeCriteria searchCriteria;
        /// <summary>
        /// Create an instance of the GetZoneMazes request with unique client ID.
        /// </summary>
        public GSFRequest(GSFZoneMazeCriteria searchCriteria)
        {
            this.searchCriteria = searchCriteria;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The criteria object writes its own members, so a change to its layout changes this
            // request's wire format too.
            output.Write(searchCriteria);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Reads the criteria back as a GSFZoneMazeCriteria. The cast relies on ReadObject
            // returning that type.
            searchCriteria = (GSFZoneMazeCriteria)input.ReadObject(typeof(GSFZoneMazeCriteria));
        }
    }

    /// <summary>
    /// The response object for the QB's GetZoneMazes function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The mazes that match the criteria sent in the request.
        /// </summary>
        public List<GSFSystemMaze> mazes;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(mazes);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Must be read after the base fields, mirroring SerializeMembers.
            mazes = input.ReadObjectList<GSFSystemMaze>();
        }
    }
}
