 
/// <summary>
/// Client side Stub for service: UpdatePlayerMazeThumbnailSvc
/// </summary>
public class GSFUpdatePlayerMazeThumbnailSvc : GSFClientService
{
	public GSFUpdatePlayerMazeThumbnailSvc() {}

    /// <summary>
    /// Request laid out as base members, the maze GSFOID, then the picture as a raw byte array.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
		public GSFOID mazeID;
        public byte[] picture;

        public GSFRequest(GSFOID mazeID, byte[] picture)
        {	
			this.mazeID = mazeID;
			this.picture = picture;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
			output.Write(this.mazeID);
			// The byte array is written after the id, and DeserializeMembers reads it with
			// ReadByteArray in the same position; reordering either side would misread both
			// fields.
			output.Write(this.picture);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
			this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.picture = input.ReadByteArray();
        }
    }

    /// <summary>
    /// Declares no fields; only the base response members are exchanged.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse() {}
    }
}
