/*
 * Holds the request and reply for listing all games. The request has no fields of its own and
 * relies entirely on the base serialization. The reply adds one GSFGame list, which it writes and
 * reads after the base members.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetAllGamesSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFRequest()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFGame> games;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(games);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            games = input.ReadObjectList<GSFGame>();
        }
    }
}
