/// <summary> 
/// This GSFLangLocalePair class contains all the attributes in the LangLocalePair element
/// </summary>
public class GSFLangLocalePair : GSFAssetContainer
{
	/// <summary>
	/// Both members are object IDs, written language first and locale second.
	/// </summary>
	public GSFOID language;
	public GSFOID locale;

	/// <summary>
	/// Constructor
	/// </summary>
	public GSFLangLocalePair()
	{
	}
	/// <summary>
	/// Serializes the fields of this GSFGsMessage instance for transmitting.
	/// </summary>
	/// <param name="protocol">The type of serialization protocol to being used.</param>
	/// <param name="output">The object to serialize into.</param>
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		// The order here must match the two ReadObject calls in DeserializeMembers.
		output.Write(language);
		output.Write(locale);
	}

	/// <summary>
	/// Deserializes the fields of this GSFGsMessage instance from the input object.
	/// </summary>
	/// <param name="protocol">The type of serialization protocol to being used.</param>
	/// <param name="input">The object to deserialize from.</param>
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		language = (GSFOID)input.ReadObject(typeof(GSFOID));
		// The locale is read second, after the language.
		locale = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
