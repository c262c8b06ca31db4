/*
 * Sends one game ID and receives a GSFGame object plus a player game history ID. Each field is
 * read back in the order it was written after the base members.
 */
using System.Data.Common;

/// <summary>
/// Start a game
/// </summary>
public class GSFStartGameSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID gameId;

		public GSFRequest(GSFOID gameId)
		{
			this.gameId = gameId;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(gameId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			gameId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// The game is read back through ReadObject with typeof(GSFGame) and a cast, so the type
		/// passed there must stay in step with this field's declared type.
		/// </summary>
		public GSFGame game;
		public GSFOID playerGameHistoryId;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(game);
			output.Write(playerGameHistoryId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			game = (GSFGame)input.ReadObject(typeof(GSFGame));
			playerGameHistoryId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
