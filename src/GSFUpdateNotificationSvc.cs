 
/// <summary>
/// Client side Stub for service: UpdateNotificationSvc
/// </summary>
public class GSFUpdateNotificationSvc : GSFClientService
{
	public GSFUpdateNotificationSvc() {}

    /// <summary>
    /// Request carrying the GSFOID of one player notification, written after the base request
    /// members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerNotificationID;

        public GSFRequest(GSFOID playerNotificationID)
        {
            this.playerNotificationID = playerNotificationID;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerNotificationID);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // ReadObject is given GSFOID as the type, and the cast restores the typed field; this
            // mirrors the one Write above.
            this.playerNotificationID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
