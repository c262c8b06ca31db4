/*
 * Carries one heartbeat exchange. The request sends a run percentage, an x/y/z position and an
 * inactivity time. The response brings back player stats, a nullable server time and a list of
 * player notifications. Each nested class writes its own fields after the base class's fields in
 * SerializeMembers, and reads them back in the same order in DeserializeMembers, so the two
 * methods must change together when a field is added.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class GSFHeartbeatSvc : GSFClientService
{
    /// <summary>
    /// The request object for the Bounce QB's HeartbeatSvc function.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public float runPercent;
        public float xCoordinate;
        public float yCoordinate;
        public float zCoordinate;
        public long inactivityTime;
        /// <summary>
        /// Create an instance of the GsfHeartbeatSvc request with unique client ID.
        /// </summary>
        public GSFRequest(float runPercent, float xCoordinate, float yCoordinate,
                          float zCoordinate, long inactivityTime)
        {
            this.runPercent = runPercent;
            this.xCoordinate = xCoordinate;
            this.yCoordinate = yCoordinate;
            this.zCoordinate = zCoordinate;
            this.inactivityTime = inactivityTime;
        }

        /// <summary>
        /// Field order here is the wire order: four floats, then the long. DeserializeMembers calls
        /// ReadFloat four times and ReadLong once in this same sequence.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(runPercent);
            output.Write(xCoordinate);
            output.Write(yCoordinate);
            output.Write(zCoordinate);
            output.Write(inactivityTime);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            runPercent = input.ReadFloat();
            xCoordinate = input.ReadFloat();
            yCoordinate = input.ReadFloat();
            zCoordinate = input.ReadFloat();
            inactivityTime = input.ReadLong();
        }
    }

    /// <summary>
    /// The response object for the QB's HeartbeatSvc function.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public List<GSFPlayerStats> playerStats;
        /// <summary>
        /// Nullable, so the server time can be absent; DeserializeMembers reads it with
        /// ReadUtcDate.
        /// </summary>
        public DateTime? currentServerTime;
        public List<GSFPlayerNotify> queueNotify;

        /// Constructor
        public GSFResponse()
        {
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(playerStats);
            output.Write(currentServerTime);
            output.Write(queueNotify);
        }

        /// <summary>
        /// Reads the stats list, the date and the notification list in the order SerializeMembers
        /// wrote them; swapping two reads would misparse every field after them.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            playerStats = input.ReadObjectList<GSFPlayerStats>();
            currentServerTime = input.ReadUtcDate();
            queueNotify = input.ReadObjectList<GSFPlayerNotify>();
        }
    }
}
