/*
 * Sends a template id and a completion event name to a client service call and receives a list of
 * player stats as new values. The request fields are written and read in that order, id first, and
 * the response carries only the stats list.
 */
using System.Collections;
using System.Collections.Generic;
public class GSFPurchaseUnlockSvc : GSFClientService
{
    public GSFPurchaseUnlockSvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		 public GSFOID templateId;
		 public string completionEventName;
		 /// <summary>
		 /// The only constructor takes both values, so a request cannot be built without a template
		 /// id and an event name.
		 /// </summary>
		 public GSFRequest(GSFOID templateId, string completionEventName)
		 {
			this.templateId = templateId;
			this.completionEventName = completionEventName;
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 output.Write(this.templateId);
			 output.Write(this.completionEventName);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.templateId = (GSFOID)((GSFOID)input.ReadObject(typeof(GSFOID)));
			 this.completionEventName = input.ReadString();
		 }
	 }
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		 public List<GSFPlayerStats> newValues;
		 public GSFResponse()
		 {
		 }
		 public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		 {
			 base.SerializeMembers(protocol, output);
			 // The list is written through the ICollection Write overload and read back by
			 // ReadObjectList<GSFPlayerStats>, so both sides must agree that the elements are
			 // GSFPlayerStats.
			 output.Write((ICollection)this.newValues);
		 }
		 public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		 {
			 base.DeserializeMembers(protocol, input);
			 this.newValues = input.ReadObjectList<GSFPlayerStats>();
		 }
	 }
}
