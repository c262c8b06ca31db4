 
/// <summary>
/// Client side Stub for service: UpdateHomeThemeSvc
/// </summary>
public class GSFUpdateHomeThemeSvc : GSFClientService
{
	public GSFUpdateHomeThemeSvc() {}

    /// <summary>
    /// Request carrying a single home theme GSFOID, written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID homeThemeId;

        public GSFRequest(GSFOID homeThemeId)
        {
            this.homeThemeId = homeThemeId;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.homeThemeId);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The id is read with ReadObject and the GSFOID type, then cast to fill the field. It
            // mirrors the single Write in SerializeMembers.
            this.homeThemeId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Declares no fields of its own; the reply carries only the base response members.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse() {}
    }
}
