/// <summary>
/// Asks a client service call to purchase a player quest by its id and returns whether that
/// succeeded. The request's only constructor takes playerQuestID, and the request and the response
/// each serialize one field after their base members.
/// </summary>
public class GSFPurchaseQuestSvc : GSFClientService
{
    public GSFPurchaseQuestSvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		 public GSFOID playerQuestID;
		 public GSFRequest(GSFOID playerQuestID)
		 {
			this.playerQuestID = playerQuestID;
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.playerQuestID);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.playerQuestID = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
		 }
	 }
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		 public bool isSuccessful;
		 public GSFResponse()
		 {
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.isSuccessful);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 // isSuccessful is the response's only field, read with ReadBool to mirror the bool
			 // write.
			 this.isSuccessful = input.ReadBool();
		 }
	 }
}
