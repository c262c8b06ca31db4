/// <summary>
/// Holds one stage record: a history ID, a stage number, a score, a time and a success flag. These
/// are serialized after the base transport members and read back in the same order. The
/// GSFEndGameSvc request sends a list of these records.
/// </summary>
public class GSFGameStage : GSFTransportObject
{
	public GSFOID playerGameHistoryId;
	public short stageNo;
	public short score;
	public int timePlayed;
	public bool successful;

	public GSFGameStage()
	{ }

	public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
	{
		base.SerializeMembers( protocol, output );
		output.Write( playerGameHistoryId );
		output.Write( stageNo );
		output.Write( score );
		output.Write( timePlayed );
		output.Write( successful );
	}

	public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
	{
		base.DeserializeMembers( protocol, input );
		playerGameHistoryId = (GSFOID)input.ReadObject(typeof(GSFOID));
		stageNo = input.ReadShort();
		score = input.ReadShort();
		timePlayed = input.ReadInt();
		successful = input.ReadBool();
	}
}
