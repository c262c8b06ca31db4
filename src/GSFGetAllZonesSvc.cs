/*
 * Holds the request and reply for listing all zones. The request adds nothing to the base
 * serialization. The reply writes and reads one GSFZone list after its base members.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllZonesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFZone> zones;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(zones);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            zones = input.ReadObjectList<GSFZone>();
        }
    }
}
