using System.Runtime.CompilerServices;

/// <summary>
/// Provides an interface to the Bounce Gamestate Service's QB's InitLocation Function.  
/// This class has two nested classes, the Request (which must be populated), and response.
/// </summary>
public class GSFInitLocationSvc : GSFClientService
{
    /// <summary>
    /// The request object for the Bounce GS's InitLocationSvc function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        /// <summary>
        /// The location to initialise, sent as one object ID.
        /// </summary>
        public GSFOID locID;

        /// <summary>
        /// Create an instance of the GsfInitLocationSvc request with unique client ID.
        /// </summary>
        public GSFRequest(GSFOID locID)
        {
            this.locID = locID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(locID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            locID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response object for the Bounce QB's InitLocationSvc function.
    /// This object provides the server response for the InitLocation.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// The response describes the zone instance, village and home, plus where to reach the sync
        /// server.
        /// </summary>
        public GSFZoneInstance zoneInstance;
        public GSFVillage village;
        public GSFPlayerHome home;
        /// <summary>
        /// The token, IP and port are used together to connect to the sync server. The string reads
        /// must stay ahead of the int port read.
        /// </summary>
        public string syncServerToken;
        public string syncServerIP;
        public int syncServerPort;

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            // The three objects come first, then the two strings, and last the port as an int.
            base.SerializeMembers(protocol, output);
            output.Write(zoneInstance);
            output.Write(village);
            output.Write(home);
            output.Write(syncServerToken);
            output.Write(syncServerIP);
            output.Write(syncServerPort);
           }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            zoneInstance = (GSFZoneInstance)input.ReadObject(typeof(GSFZoneInstance));
            village = (GSFVillage)input.ReadObject(typeof(GSFVillage));
            home = (GSFPlayerHome)input.ReadObject(typeof(GSFPlayerHome));
            syncServerToken = input.ReadString();
            syncServerIP = input.ReadString();
            // The port is read last, as an int, matching the final write in SerializeMembers.
            syncServerPort = input.ReadInt();
        }
    }
}
