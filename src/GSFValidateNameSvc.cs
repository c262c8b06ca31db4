/// <summary>
/// Message pair for a name check: the request carries one name string and the response one
/// filterName string. Each SerializeMembers writes the base members first and then its own field,
/// and DeserializeMembers reads them back in the same order, so a new field must go in the same
/// position in both methods.
/// </summary>
public class GSFValidateNameSvc : GSFClientService 
{

	public class GSFRequest : GSFClientService.GSFRequest 
	{
		public string name;

		public GSFRequest(string name)
			:
			base()
		{this.name = name;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(name);

		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			name = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse 
	{
		public string filterName;
	
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(filterName);
		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			filterName = input.ReadString();
		}
	}

}
