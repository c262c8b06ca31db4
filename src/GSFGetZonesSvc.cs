using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's GetZones function.
/// </summary>
public class GSFGetZonesSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's GetZones function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Create an instance of the GetZones request with unique client ID.
        /// </summary>
        public GSFRequest()
        {
        }
    }

    /// <summary>
    /// The response object for the QB's GetZones function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Every zone the server returns. The request carries no filter at all.
        /// </summary>
        public  List<GSFZone> zones;
        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Only the zone list follows the base fields, so the request and response carry no
            // other data.
            output.Write(zones);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The list type must match the element type the server writes, which is GSFZone.
            zones = input.ReadObjectList<GSFZone>();
        }
    }
}
