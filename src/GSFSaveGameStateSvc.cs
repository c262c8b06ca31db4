/// <summary>
/// Saves a game state: two identifiers, a state string, a score and a play time go out, and a
/// single stored-state identifier comes back. Both messages write base fields first.
/// </summary>
public class GSFSaveGameStateSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID gameID;
		public GSFOID gameStateType;
		/// <summary>
		/// The state travels as one opaque string; nothing in this file parses it.
		/// </summary>
		public string state;
		public int score;
		public int playTime;

		public GSFRequest(GSFOID gameID, GSFOID gameStateType, string state, int score, int playTime)
		{
			this.gameID = gameID;
			this.gameStateType = gameStateType;
			this.state = state;
			this.score = score;
			this.playTime = playTime;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(gameID);
			output.Write(gameStateType);
			output.Write(state);
			output.Write(score);
			output.Write(playTime);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			gameID = (GSFOID)input.ReadObject(typeof(GSFOID));
			gameStateType = (GSFOID)input.ReadObject(typeof(GSFOID));
			state = input.ReadString();
			// score and playTime are both ints read back to back; reversing them would assign,
			// say, a score of 120 to playTime and the play time to score without error.
			score = input.ReadInt();
			playTime = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID playerGameStateID;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerGameStateID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerGameStateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
