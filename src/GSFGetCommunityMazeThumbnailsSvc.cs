/// <summary>
/// Searches community mazes with a criteria object and returns thumbnails rather than full mazes.
/// The request serializes the criteria as one object after its base members, the response sends a
/// list of thumbnails, and each read mirrors its write.
/// </summary>
public class GSFGetCommunityMazeThumbnailsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		/// <summary>
		/// The criteria is written with one Write call and rebuilt with a single ReadObject call.
		/// </summary>
		public GSFCommunityMazeCriteria searchCriteria;

		public GSFRequest(GSFCommunityMazeCriteria searchCriteria)
		{
			this.searchCriteria = searchCriteria;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.searchCriteria);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.searchCriteria = (GSFCommunityMazeCriteria)input.ReadObject(typeof(GSFCommunityMazeCriteria));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFMazeThumbnail> thumbnails;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.thumbnails);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.thumbnails = input.ReadObjectList<GSFMazeThumbnail>();
		}
	}
}
