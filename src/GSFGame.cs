/// <summary>
/// Extends a rule container with two shorts, an object ID, two ints and two lists. These are
/// written after the base members and read back in the same sequence.
/// </summary>
public class GSFGame : GSFRuleContainer
{
	public short maxDifficulty;
	public short maxLives;
	public GSFOID dropListId;
	public int dailyLimit;
	public int currentPlays;
	public System.Collections.Generic.List<GSFOID> zones;
	public System.Collections.Generic.List<GSFGameItem> gameItems;

	public GSFGame()
	{ }

	public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
	{
		base.SerializeMembers( protocol, output );
		output.Write( maxDifficulty );
		output.Write( maxLives );
		output.Write( dropListId );
		output.Write( dailyLimit );
		output.Write( currentPlays );
		output.Write( zones );
		output.Write( gameItems );
	}

	public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
	{
		base.DeserializeMembers( protocol, input );
		// Each read uses the method that matches the field's declared type: ReadShort for the two
		// shorts, ReadInt for dailyLimit and currentPlays, and ReadObjectList for the two lists.
		maxDifficulty = input.ReadShort();
		maxLives = input.ReadShort();
		dropListId = (GSFOID)input.ReadObject(typeof(GSFOID));
		dailyLimit = input.ReadInt();
		currentPlays = input.ReadInt();
		zones = input.ReadObjectList<GSFOID>();
		gameItems = input.ReadObjectList<GSFGameItem>();
	}
}
