/*
 * Carries the state of one game over the GSF protocol: game, player and opponent identifiers, a
 * state value string and a state type identifier, whose turn it is, the score, raw state bytes and
 * the play time. Base members are written and read first, then all ten fields in one fixed order.
 */
using System;

public class GSFGameInfo : MelsaVoObject
{
	public GSFOID gameId;
	public DateTime? createDate;
	public GSFOID playerId;
	public GSFOID opponentPlayerId;
	public string gameStateValue;
	public bool isPlayerTurn;
	/// <summary>
	/// Held as an identifier here, not as a GSFGameStateType object.
	/// </summary>
	public GSFOID gameStateType;
	public int score;
	public byte[] stateData;
	public int playTime;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(gameId);
		output.Write(createDate);
		output.Write(playerId);
		output.Write(opponentPlayerId);
		output.Write(gameStateValue);
		output.Write(isPlayerTurn);
		output.Write(gameStateType);
		output.Write(score);
		output.Write(stateData);
		output.Write(playTime);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		// These ten reads take no field names, so they must stay in the order of the writes in
		// SerializeMembers.
		gameId = (GSFOID)input.ReadObject(typeof(GSFOID));
		createDate = input.ReadUtcDate();
		playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		opponentPlayerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		gameStateValue = input.ReadString();
		isPlayerTurn = input.ReadBool();
		gameStateType = (GSFOID)input.ReadObject(typeof(GSFOID));
		score = input.ReadInt();
		stateData = input.ReadByteArray();
		playTime = input.ReadInt();
	}

}
