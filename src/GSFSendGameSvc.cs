/*
 * Sends an object ID and a player game state ID. The response adds no fields, so only the base
 * response members come back.
 */
using System.Data.Common;

/// <summary>
/// Send a game message to a particular object.
/// </summary>
public class GSFSendGameSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID objectID;
		public GSFOID playerGameStateID;

		public GSFRequest(GSFOID objectID, GSFOID playerGameStateID)
		{
			this.objectID = objectID;
			this.playerGameStateID = playerGameStateID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(objectID);
			output.Write(playerGameStateID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerGameStateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// This constructor is empty, and serialization is inherited unchanged from the base
		/// response.
		/// </summary>
		public GSFResponse()
		{
		}
	}
}
