using System.Runtime.CompilerServices;

/// <summary>
/// Returns the response from the server to the Kickout function of the QB.
/// </summary>
public class GSFKickoutSvc : GSFClientService
{
    /// <summary>
    /// The request object for the Kickout function of the QB.
    /// </summary>  
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Both IDs are needed: the player to remove and the village to remove them from.
        /// </summary>
        public GSFOID kickedPlayerID;
        public GSFOID villageID;

        /// <summary>
        /// Create an instance of the GSFKickout request.
        /// </summary>
        /// <param name="kickedPlayerID">The ID of the player who is being kicked out.</param>
        public GSFRequest(GSFOID kickedPlayerID, GSFOID villageID)
        {
            this.kickedPlayerID = kickedPlayerID;
            this.villageID = villageID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The player ID is written before the village ID, and the reads follow the same order.
            output.Write(kickedPlayerID);
            output.Write(villageID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            kickedPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }


    /// <summary>
    /// The response object for the Kickout function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The response adds no fields beyond its base, so only the base response data comes back.
        /// </summary>
        public GSFResponse()
        {
        }
    }
}
