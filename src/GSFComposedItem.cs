/*
 * Holds a composed object for the GSF protocol: creation date, object and player identifiers,
 * name, raw bytes, MIME type identifier, size and type number. SerializeMembers and
 * DeserializeMembers handle the base members first, then these eight fields in one shared order.
 */
using System;

public class GSFComposedItem : MelsaVoObject
{
	public DateTime? createDate;
	public GSFOID objectID;
	public string objectName;
	public byte[] objectBlob;
	public GSFOID mimeTypeID;
	/// <summary>
	/// Sent as its own value; nothing here sets it from objectBlob.Length, so the two can differ.
	/// </summary>
	public int fileSize;
	public int objectTypeNumber;
	public GSFOID playerID;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(createDate);
		output.Write(objectID);
		output.Write(objectName);
		output.Write(objectBlob);
		output.Write(mimeTypeID);
		output.Write(fileSize);
		output.Write(objectTypeNumber);
		output.Write(playerID);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		createDate = input.ReadUtcDate();
		objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		objectName = input.ReadString();
		objectBlob = input.ReadByteArray();
		mimeTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		fileSize = input.ReadInt();
		objectTypeNumber = input.ReadInt();
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}

}
