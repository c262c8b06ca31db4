using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's GetWeeklyAwardStatus function.
/// </summary>
public class GSFGetWeeklyAwardStatusSvc : GSFClientService
{
    /// <summary>
    /// The request object for the GetWeeklyAwardStatus function of the QB.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// Create an instance of the GetWeeklyAwardStatus request with unique client ID.
        /// </summary>
        public GSFRequest()
        {
        }
    }

    /// <summary>
    /// The response object for the GetWeeklyAwardStatus function of the QB.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Stays null until DeserializeMembers runs, because the constructor sets nothing.
        /// </summary>
        public GSFPlayerWeeklyAward playerWeeklyAward;

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            // The base fields go first, and the derived fields follow in the same order that
            // DeserializeMembers reads them.
            base.SerializeMembers(protocol, output);
            output.Write(playerWeeklyAward);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The read order must match the write order in SerializeMembers, or every later field
            // is read from the wrong bytes.
            playerWeeklyAward = (GSFPlayerWeeklyAward)input.ReadObject(typeof(GSFPlayerWeeklyAward));
        }
    }
}
