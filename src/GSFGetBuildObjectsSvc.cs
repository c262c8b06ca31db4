/*
 * Holds the request and reply for a player's build objects. The request has no fields of its own
 * and serializes only its base members. The reply appends a GSFPlayerBuildObject list and reads it
 * back in the same position.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetBuildObjectsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerBuildObject> playerBuildObjects;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerBuildObjects);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Assigned only here; the constructor leaves the list null.
            playerBuildObjects = input.ReadObjectList<GSFPlayerBuildObject>();
        }
    }
}
