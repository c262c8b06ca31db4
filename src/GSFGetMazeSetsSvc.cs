/*
 * Sends a request that carries no fields of its own and receives a List<GSFMazeSet> in mazeSets.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetMazeSetsSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetMazeSetsSvc() : base() {
	}

	#endregion

	#region Inner Classes

	/// <summary>
	/// Adds no fields and overrides neither serialization method, so the request's wire content is
	/// only what GSFClientService.GSFRequest writes.
	/// </summary>
	public class GSFRequest : GSFClientService.GSFRequest {
		#region Constructor Methods

		public GSFRequest() : base() {
		} // constructor

		#endregion
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFMazeSet> mazeSets;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(mazeSets);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Reads back the list written by output.Write(mazeSets); nothing follows it in this
			// response.
			mazeSets = input.ReadObjectList<GSFMazeSet>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMazeSetsSvc
