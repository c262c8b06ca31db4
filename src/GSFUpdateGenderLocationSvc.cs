 
/// <summary>
/// Client side Stub for service: UpdateGenderLocationSvc
/// </summary>
public class GSFUpdateGenderLocationSvc : GSFClientService
{
	public GSFUpdateGenderLocationSvc() {}

    /// <summary>
    /// Request message laid out as base members, then the gender string, then the location GSFOID;
    /// both methods below keep that order.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public string gender;
        public GSFOID geographicalLolocationID;

        public GSFRequest(string gender, GSFOID geographicalLolocationID)
        {
            this.gender = gender;
            this.geographicalLolocationID = geographicalLolocationID;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The gender string goes before the location id to match the reads in
            // DeserializeMembers; swapping only one side would make ReadString and ReadObject each
            // consume the other field's data.
            output.Write(this.gender);
            output.Write(this.geographicalLolocationID);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.gender = input.ReadString();
            this.geographicalLolocationID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Response that adds one isUpdated flag after the base response members.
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
            // Written as a bool and read with ReadBool, so the field type has to stay bool for
            // both sides to agree on its encoding.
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
