/*
 * Holds one award entry as a transport object made of IDs, two ints, nested objects, a string and
 * a list of strings. It is written after its base members field by field and read back in that
 * same order, and that shared order is the whole contract between the two methods.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFQuestAwardElement : GSFTransportObject
{
	public GSFOID oid;
	public int delta;
	public int objectType;
	public GSFOID npcID;
	public GSFAssetContainer asset;
	public string source;
	public GSFPlayerAvatar playerAvatar;
	public GSFPlayerItem playerItem;
	public List<string> ruleAttributes;

	public GSFQuestAwardElement() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(oid);
		output.Write(delta);
		output.Write(objectType);
		output.Write(npcID);
		output.Write(asset);
		output.Write(source);
		output.Write(playerAvatar);
		output.Write(playerItem);
		output.Write(ruleAttributes);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		// Object fields are read with ReadObject, given the type to expect, and then cast to the
		// declared field type. A value of another type at this position would make the cast throw.
		oid = (GSFOID)input.ReadObject(typeof(GSFOID));
		delta = input.ReadInt();
		objectType = input.ReadInt();
		npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
		asset = (GSFAssetContainer)input.ReadObject(typeof(GSFAssetContainer));
		source = input.ReadString();
		playerAvatar = (GSFPlayerAvatar)input.ReadObject(typeof(GSFPlayerAvatar));
		playerItem = (GSFPlayerItem)input.ReadObject(typeof(GSFPlayerItem));
		ruleAttributes = input.ReadObjectList<string>();
	}
}
