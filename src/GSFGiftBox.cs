using System;
/// <summary> 
/// This GSFGiftBox class contains all the attributes in the GiftBox element
/// </summary>
public class GSFGiftBox : GSFAssetContainer
{
	/// <summary>
	/// This is nullable, so a gift box can have no creation date.
	/// </summary>
	public DateTime? createDate;

	/// <summary>
	/// Constructor
	/// </summary>
	public GSFGiftBox()
	{
	}

	/// <summary>
	/// Serializes the fields of this GSFGsMessage instance for transmitting.
	/// </summary>
	/// <param name="protocol">The type of serialization protocol to being used.</param>
	/// <param name="output">The object to serialize into.</param>
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// The container's own fields come first, and the date follows them.
		base.SerializeMembers(protocol, output);
		output.Write(createDate);
	}

	/// <summary>
	/// Deserializes the fields of this GSFGsMessage instance from the input object.
	/// </summary>
	/// <param name="protocol">The type of serialization protocol to being used.</param>
	/// <param name="input">The object to deserialize from.</param>
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		// The date is read as UTC, so convert it before showing it as local time.
		createDate = input.ReadUtcDate();
	}
}
