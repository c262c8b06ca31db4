/// <summary>
/// Wraps a filter string in a request and a response for a client service call. Each side writes
/// the base members and then its single string, and reads it back the same way.
/// </summary>
public class GSFPreFilterNameCheckAvailabilitySvc : GSFClientService
{
    public GSFPreFilterNameCheckAvailabilitySvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		 public string filterString;
		 /// <summary>
		 /// The only constructor takes the filter string, so a request always starts with one set.
		 /// </summary>
		 public GSFRequest(string filterString)
		 {
			this.filterString = filterString;
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.filterString);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.filterString = input.ReadString();
		 }
	 }
	 /// <summary>
	 /// Declared with new, so inside this service the name GSFResponse refers to this type rather
	 /// than to GSFClientService.GSFResponse.
	 /// </summary>
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		 public string filterString;
		 public GSFResponse()
		 {
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.filterString);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.filterString = input.ReadString();
		 }
	 }
}
