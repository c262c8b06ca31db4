/// <summary>
/// Messages for a call whose request sends one mission ID and whose response returns a player
/// mission ID plus a list of step IDs. Each message writes base members first and its own fields
/// next, and the Deserialize methods read them back in that order.
/// </summary>
public class GSFCreatePlayerMissionSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID missionID;
        public GSFRequest (GSFOID missionID) : base ()
        {
            this.missionID = missionID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (missionID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            missionID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFOID playerMissionID;
        public System.Collections.Generic.List<GSFOID> playerMissionStepIDs;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerMissionID);
            // The step list follows the single ID; DeserializeMembers reads the ID with ReadObject
            // and then the list with ReadObjectList, so these two writes must keep this order.
            output.Write (playerMissionStepIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerMissionID = (GSFOID)input.ReadObject (typeof (GSFOID));
            playerMissionStepIDs = input.ReadObjectList<GSFOID> ();
        }
    }
    public GSFCreatePlayerMissionSvc() {
    }
}
