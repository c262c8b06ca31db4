/// <summary>
/// Carries a maze id to a client service call and brings back whether the maze is published. The
/// request has no parameterless constructor, so it must be built with the id. Both nested types
/// serialize their one field after the base members.
/// </summary>
public class GSFPublishMazeSvc : GSFClientService
{
    public GSFPublishMazeSvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		 public GSFOID mazeID;
		 public GSFRequest(GSFOID mazeID)
		 {
			this.mazeID = mazeID;
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.mazeID);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.mazeID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
		 }
	 }
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		 public bool isPublished;
		 public GSFResponse()
		 {
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.isPublished);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 // isPublished is read with ReadBool to match the bool written in SerializeMembers.
			 this.isPublished = input.ReadBool();
		 }
	 }
}
