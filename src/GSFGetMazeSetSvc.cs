/*
 * Fetches one GSFMazeSet by its GSFOID. The request writes mazeSetID after the base request
 * fields, and the response writes a single mazeSet after the base response fields. Each
 * DeserializeMembers reads exactly one object from the position its SerializeMembers put it.
 */
using System.Xml.Serialization;

public class GSFGetMazeSetSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetMazeSetSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID mazeSetID;

		#region Constructor Methods

		public GSFRequest(GSFOID mazeSetID) : base() {
            this.mazeSetID = mazeSetID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			output.Write(mazeSetID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// The cast to GSFOID lets a null result through as null and throws
			// InvalidCastException if the stream yields another type.
			mazeSetID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFMazeSet mazeSet;

		#region Common Methods

		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(mazeSet);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// The response holds one object rather than a list, so it is read with ReadObject and
			// typeof(GSFMazeSet) and then cast.
			mazeSet = (GSFMazeSet)input.ReadObject(typeof(GSFMazeSet));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMazeSetSvc
