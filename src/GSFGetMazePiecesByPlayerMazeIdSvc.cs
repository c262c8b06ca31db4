/*
 * Sends playerMazeID and playerID, both GSFOID, and receives the matching pieces as a
 * List<GSFMazePiece>. Both inner classes write their fields after the base class's fields and read
 * them back in the same positions, so the request and response layouts depend only on the order of
 * calls.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetMazePiecesByPlayerMazeIdSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetMazePiecesByPlayerMazeIdSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerMazeID; 
		public GSFOID playerID;

		#region Constructor Methods

		/// <summary>
		/// The constructor only stores its arguments, so a null id reaches SerializeMembers
		/// unchanged.
		/// </summary>
		public GSFRequest(GSFOID playerMazeID, GSFOID playerID) : base() {
            this.playerMazeID = playerMazeID;
			this.playerID = playerID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			// playerMazeID goes first because DeserializeMembers reads the first GSFOID into
			// playerMazeID and the second into playerID.
			output.Write(playerMazeID);
			output.Write(playerID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			playerMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFMazePiece> mazePieces;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			output.Write(mazePieces);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Reads the single list that follows the base response fields; the previous value of
			// mazePieces is discarded.
			mazePieces = input.ReadObjectList<GSFMazePiece>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMazePiecesByPlayerMazeIdSvc
