/*
 * Sends a single feature-code string and receives an award object ID together with two integer
 * counters. Both messages put their base members ahead of their own fields and read them back in
 * the same order.
 */
#pragma warning disable 108, 114

public class GSFRedeemFeatureCodeSvc : GSFClientService
{
	public GSFRedeemFeatureCodeSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public string featureCode;

	public GSFRequest(string featureCode)
	{
		this.featureCode = featureCode;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(featureCode);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		featureCode = input.ReadString();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// The response order is awardObjectId, invalidCodeCount, invalidCodeThreshold. The two ints
	/// are only carried here; nothing in this code compares them.
	/// </summary>
	public GSFOID awardObjectId;
	public int invalidCodeCount;
	public int invalidCodeThreshold;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(awardObjectId);
		output.Write(invalidCodeCount);
		output.Write(invalidCodeThreshold);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		awardObjectId = (GSFOID)input.ReadObject(typeof(GSFOID));
		invalidCodeCount = input.ReadInt();
		invalidCodeThreshold = input.ReadInt();
	}
}
#endregion
}
