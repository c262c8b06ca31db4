/*
 * Holds a paged request for blocked players and its reply. The request sends page and pageSize as
 * ints, and the reply returns a list typed as GSFPlayerFriend. Each class writes its base members
 * first and reads its fields in the same order.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFGetBlockedPlayersSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public int page;
        public int pageSize;

        /// <summary>
        /// Neither value is validated here, so zero or negative numbers are sent unchanged.
        /// </summary>
        public GSFRequest(int page, int pageSize)
        {
            this.page = page;
            this.pageSize = pageSize;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // A request built with (3, 15) is written as the base members, then 3, then 15.
            output.Write(page);
            output.Write(pageSize);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            page = input.ReadInt();
            pageSize = input.ReadInt();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerFriend> blockedPlayers;

        public GSFResponse()
        {
            
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(blockedPlayers);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The element type is GSFPlayerFriend, the same one used for the active friend list.
            blockedPlayers = input.ReadObjectList<GSFPlayerFriend>();
        }
    }
}
