using System.Runtime.CompilerServices;

/// <summary>
/// Provides an interface to the Bounce Gamestate Service's QB's JoinQuest feature.  
/// This class has two nested classes, the Request (which must be populated), and response.
/// </summary>
public class GSFJoinQuestSvc : GSFClientService
{
    /// <summary>
    /// The request object for the Bounce GS's JoinQuestSvc function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The player quest to join.
        /// </summary>
        public GSFOID playerQuestID;

        /// <summary>
        /// Create an instance of the GSF JoinQuestSvc request with unique client ID.
        /// </summary>
        /// <param name="playerQuestID">The playerQuestID.</param>
        public GSFRequest(GSFOID playerQuestID)
        {
            // This is the only request field after the base fields.
            this.playerQuestID = playerQuestID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response object for the Bounce QB's JoinQuestSvc function.
    /// This object provides the server response for the JoinQuest.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The response echoes a quest ID and also returns an invite ID. Both are object IDs read
        /// in this order.
        /// </summary>
        public GSFOID playerQuestID;
        public GSFOID playerQuestInviteID;

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestID);
            // The invite ID follows the quest ID. Swapping them would swap the values on the
            // receiving side.
            output.Write(playerQuestInviteID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // This read must follow the quest ID read to match the write order.
            playerQuestInviteID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }

    }
}
