/*
 * Sends two GSFOID values, playerMazeID and then playerID, and receives a List<GSFPlayerItem> in
 * mazeItems. Each inner class appends its own fields after the base class's fields and reads them
 * back in the same order, so the two methods of a class have to change together.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetMazeItemsSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetMazeItemsSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerMazeID;
		public GSFOID playerID;

		#region Constructor Methods

		/// <summary>
		/// Stores both ids as given; nothing here checks them for null.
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

			// playerMazeID must be written before playerID; swapping the Write calls here but not
			// the ReadObject calls below would exchange the two ids on the receiving side, since
			// both are GSFOID and no type check would catch it.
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
		public List<GSFPlayerItem> mazeItems;
		
		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(mazeItems);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// ReadObjectList returns the list written by output.Write(mazeItems) and replaces any
			// earlier value of the field.
			mazeItems = input.ReadObjectList<GSFPlayerItem>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMazeItemsSvc
