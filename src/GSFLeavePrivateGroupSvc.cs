/*
 * Asks to leave the chat group named by playerChatGroupId. The request carries only that ID after
 * its base fields, and the response adds no fields of its own.
 */
using System.Runtime.CompilerServices;

public class GSFLeavePrivateGroupSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerChatGroupId;

        public GSFRequest(GSFOID playerChatGroupId)
        {
            this.playerChatGroupId = playerChatGroupId;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerChatGroupId);
        }

        /// <summary>
        /// Reads the ID back as a GSFOID object, matching the single write in SerializeMembers.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse()
        {
        }
    }
}
