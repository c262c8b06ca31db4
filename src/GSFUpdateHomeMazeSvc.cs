 
/// <summary>
/// Client side Stub for service: UpdateHomeMazeSvc
/// </summary>
public class GSFUpdateHomeMazeSvc : GSFClientService
{
	public GSFUpdateHomeMazeSvc() {}

    /// <summary>
    /// Request carrying a single maze GSFOID, written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID mazeID;

        public GSFRequest(GSFOID mazeID)
        {
            this.mazeID = mazeID;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.mazeID);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // ReadObject is given the target type, but its result still has to be cast back to
            // GSFOID to fill the typed field.
            this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
