/*
 * Defines a request/response pair for a leaderboard lookup of voted players. The client fills a
 * GSFRequest with three Int32 interval values and a Boolean flag, and the matching GSFResponse
 * carries three GSFPlayerVoted lists and one GSFOID. Each inner class writes its own fields after
 * the base class's fields and reads them back in the same order, so the wire layout is purely
 * positional. A field added, removed or reordered in one SerializeMembers must change the same way
 * in its DeserializeMembers, or later values are read from the wrong position.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetLeaderBoardInfoForPlayerVotedSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetLeaderBoardInfoForPlayerVotedSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public Int32 intervalOnAir;
		public Int32 intervalSecondList;
		public Int32 intervalThirdList;
		public Boolean retrieveBlob;

		#region Constructor Methods

		/// <summary>
		/// Stores the four arguments unchanged, with no range checks, so a zero or negative
		/// interval reaches the wire as given.
		/// </summary>
		public GSFRequest(Int32 intervalOnAir, Int32 intervalSecondList, Int32 intervalThirdList, Boolean retrieveBlob) : base() {
            this.intervalOnAir = intervalOnAir;
            this.intervalSecondList = intervalSecondList;
            this.intervalThirdList = intervalThirdList;
            this.retrieveBlob = retrieveBlob;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		/// <summary>
		/// The base fields go out first, then the three Int32 intervals in declaration order, and
		/// the Boolean last, matching the reads below.
		/// </summary>
		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			output.Write(intervalOnAir);
			output.Write(intervalSecondList);
			output.Write(intervalThirdList);
			output.Write(retrieveBlob);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            // Mirrors the writes: three ReadInt calls fill the intervals in the order written,
            // then ReadBool restores retrieveBlob.
            intervalOnAir = input.ReadInt();
            intervalSecondList = input.ReadInt();
            intervalThirdList = input.ReadInt();
            retrieveBlob = input.ReadBool();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		/// <summary>
		/// The three lists are serialized as separate entries in the order OnAir, 7Days, 30Days,
		/// followed by myInstanceForVote.
		/// </summary>
		public List<GSFPlayerVoted> playervoteList_OnAir;
		public List<GSFPlayerVoted> playervoteList_7Days;
		public List<GSFPlayerVoted> playervoteList_30Days;
        public GSFOID myInstanceForVote;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playervoteList_OnAir);
			output.Write(playervoteList_7Days);
			output.Write(playervoteList_30Days);
            output.Write(myInstanceForVote);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            playervoteList_OnAir = input.ReadObjectList<GSFPlayerVoted>();
            playervoteList_7Days = input.ReadObjectList<GSFPlayerVoted>();
            playervoteList_30Days = input.ReadObjectList<GSFPlayerVoted>();
            // ReadObject returns an object that is cast to GSFOID; a null result passes through
            // the cast as null, and an object of another type would throw InvalidCastException.
            myInstanceForVote = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetLeaderBoardInfoForPlayerVotedSvc
