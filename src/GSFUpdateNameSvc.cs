 
/// <summary>
/// Client side Stub for service: UpdateNameSvc
/// </summary>
public class GSFUpdateNameSvc : GSFClientService
{
	public GSFUpdateNameSvc() {}

    /// <summary>
    /// Request with two strings, name then worldname, written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
		public string name;
		public string worldname;

        public GSFRequest(string name, string worldname)
        {
            this.name = name;
		    this.worldname = worldname;
			
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
			// Both fields are strings, so writing them in a different order than
			// DeserializeMembers reads them would raise no error. The two values would simply
			// arrive swapped; keep the two methods in step.
			output.Write(this.name);
			output.Write(this.worldname);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
			this.name = input.ReadString();
			this.worldname = input.ReadString();
			
        }
    }

    /// <summary>
    /// Response that adds a single isUpdated flag after the base response members.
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
            output.Write(this.isUpdated);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read with ReadBool to match the bool written in SerializeMembers; the base members
            // must be consumed first.
            this.isUpdated = input.ReadBool();
        }
    }
}
