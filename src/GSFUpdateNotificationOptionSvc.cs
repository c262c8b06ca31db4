 
/// <summary>
/// Client side Stub for service: UpdateNotificationOptionSvc
/// </summary>
public class GSFUpdateNotificationOptionSvc : GSFClientService
{
	public GSFUpdateNotificationOptionSvc() {}

    /// <summary>
    /// Request carrying the GSFOID of one notification option, written after the base request
    /// members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerNotificationOptionID;

        public GSFRequest(GSFOID playerNotificationOptionID)
        {
            this.playerNotificationOptionID = playerNotificationOptionID;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerNotificationOptionID);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
		{
            base.DeserializeMembers(protocol, input);
            // The id is read through ReadObject with the GSFOID type and cast back. Its position
            // matches the single Write in SerializeMembers.
            this.playerNotificationOptionID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Declares no fields; only the base response members are exchanged.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse() {}
    }
}
