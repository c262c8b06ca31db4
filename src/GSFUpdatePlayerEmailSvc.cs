 
/// <summary>
/// Client side Stub for service: UpdatePlayerEmailSvc
/// </summary>
public class GSFUpdatePlayerEmailSvc : GSFClientService
{
	public GSFUpdatePlayerEmailSvc() {}

    /// <summary>
    /// Request carrying a single newEmail string, written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public string newEmail;

        public GSFRequest(string newEmail)
        {
            this.newEmail = newEmail;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.newEmail);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read with ReadString to match the string written in SerializeMembers, after the base
            // members have been consumed.
            this.newEmail = input.ReadString();
        }
    }

    /// <summary>
    /// Response that returns one string, key, after the base response members.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
		public string key;
        public GSFResponse() {}

		public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The key is written as a string and read back with ReadString in DeserializeMembers.
            // It is the only field added to the base response on the wire.
            output.Write(this.key);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.key = input.ReadString();
        }
    }
}
