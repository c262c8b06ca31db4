/*
 * Extends an asset container with a build time, a single-use flag, a category id and an ordinal,
 * written after the container's own fields and read back in the same order.
 */
using UnityEngine;

public class GSFMazePiece : GSFAssetContainer
{
	public int buildTime;
	public bool isSingleUse;
	public GSFOID pieceCategoryId;
	public int ordinal;
	
	public GSFMazePiece()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(buildTime);
		output.Write(isSingleUse);
		output.Write(pieceCategoryId);
		output.Write(ordinal);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		// buildTime and ordinal are both ints read with ReadInt, while the id between them is read
		// as an object.
		buildTime = input.ReadInt();
		isSingleUse = input.ReadBool();
		pieceCategoryId = (GSFOID)input.ReadObject(typeof(GSFOID));
		ordinal = input.ReadInt();
	}
	
}
