using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Return the response from the server to the QB's GetZoneGames function.
/// </summary>
public class GSFGetZoneGamesSvc : GSFClientService
{
    /// <summary>
    /// The request object for the QB's GetZoneGames function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The zone whose games are requested. It is written before dailyLimit.
        /// </summary>
        public GSFOID zoneId;
        /// <summary>
        /// This flag is sent as-is; the server decides what it changes.
        /// </summary>
        public bool dailyLimit;

        /// <summary>
        /// Create an instance of the GetZoneGames request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID zoneId, bool dailyLimit)
        {
            this.zoneId = zoneId;
            this.dailyLimit = dailyLimit;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Wire order is zoneId and then dailyLimit. Swapping these two lines without also
            // swapping the reads would break decoding.
            output.Write(zoneId);
            output.Write(dailyLimit);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
            // The bool is read after the object ID, matching the write order in SerializeMembers.
            dailyLimit = input.ReadBool();
        }
    }

    /// <summary>
    /// The response object for the QB's GetZoneGames function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The games of the zone, in the order the server sends them.
        /// </summary>
        public List<GSFGame> games;  

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // This is the only field after the base response fields.
            output.Write(games);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            games = input.ReadObjectList<GSFGame>();
        }
    }
}
