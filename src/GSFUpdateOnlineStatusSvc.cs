 
/// <summary>
/// Client side Stub for service: UpdateOnlineStatusSvc
/// </summary>
public class GSFUpdateOnlineStatusSvc : GSFClientService
{
	public GSFUpdateOnlineStatusSvc() {}

    /// <summary>
    /// Request whose status value is typed as a GSFOID rather than a bool or number, so callers
    /// must pass an id object.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID onlineStatus;

        public GSFRequest(GSFOID onlineStatus)
        {
            this.onlineStatus = onlineStatus;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.onlineStatus);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The status is read back as an object of type GSFOID and cast, which mirrors how
            // SerializeMembers writes it.
            this.onlineStatus = (GSFOID)input.ReadObject(typeof(GSFOID));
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
