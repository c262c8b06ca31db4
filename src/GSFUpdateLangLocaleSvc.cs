 
/// <summary>
/// Client side Stub for service: UpdateLangLocaleSvc
/// </summary>
public class GSFUpdateLangLocaleSvc : GSFClientService
{
	public GSFUpdateLangLocaleSvc() {}

    /// <summary>
    /// Request carrying one locale GSFOID after the base request members; the field is written and
    /// read in the same position.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID langLocaleId;

        public GSFRequest(GSFOID langLocaleId)
        {
            this.langLocaleId = langLocaleId;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.langLocaleId);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // ReadObject is given GSFOID as the type to read, and its result is cast so it can be
            // stored in the typed field.
            this.langLocaleId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Response that adds an isUpdated flag after the base members. Unlike some sibling responses,
    /// it returns a value beyond the base response.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public bool isUpdated;
        
        public GSFResponse() {}

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The flag is written after the base members and read back with ReadBool, so both
            // methods depend on the same order and the same bool type.
            output.Write(this.isUpdated);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.isUpdated = input.ReadBool();
        }
    }
}
