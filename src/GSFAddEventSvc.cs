/*
 * Sends an event OID and three object OIDs, along with optional context IDs, dynamic attribute
 * strings, a reward flag and a count. It receives a player event OID and a list of quest award
 * elements. The request's eight fields are written after the base members in declaration order.
 * DeserializeMembers reads them in that exact order with matching readers: four OIDs, two lists, a
 * nullable bool and an int.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAddEventSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID eventID;
    public GSFOID eventObjectID;
    public GSFOID targetObjectID;
    public GSFOID targetObjectTemplateID;
    public System.Collections.Generic.List<GSFOID> contextIDs;
    public System.Collections.Generic.List<System.String> dynamicAttributes;
    public Nullable<System.Boolean> returnRewards;
    public int count;

    /// <summary>
    /// Only the first four IDs are required. A call such as new GSFRequest(e, o, t, tt) leaves
    /// contextIDs and dynamicAttributes null, returnRewards false rather than null, and count at 1,
    /// and all of these are still written.
    /// </summary>
    public GSFRequest(GSFOID eventID, GSFOID eventObjectID, GSFOID targetObjectID, GSFOID targetObjectTemplateID, System.Collections.Generic.List<GSFOID> contextIDs = null, System.Collections.Generic.List<System.String> dynamicAttributes = null, Nullable<System.Boolean> returnRewards = false, int count = 1) : base() {
      this.eventID = eventID;
      this.eventObjectID = eventObjectID;
      this.targetObjectID = targetObjectID;
      this.targetObjectTemplateID = targetObjectTemplateID;
      this.contextIDs = contextIDs;
      this.dynamicAttributes = dynamicAttributes;
      this.returnRewards = returnRewards;
      this.count = count;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(eventID);
      output.Write(eventObjectID);
      output.Write(targetObjectID);
      output.Write(targetObjectTemplateID);
      output.Write(contextIDs);
      output.Write(dynamicAttributes);
      output.Write(returnRewards);
      output.Write(count);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.eventID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.eventObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.targetObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.targetObjectTemplateID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.contextIDs = input.ReadObjectList<GSFOID>();
      this.dynamicAttributes = input.ReadObjectList<System.String>();
      // The nullable bool goes through ReadObject with typeof(bool?) instead of ReadBool, matching
      // the nullable field it fills.
      this.returnRewards = (System.Boolean?)input.ReadObject(typeof(System.Boolean?));
      this.count = input.ReadInt();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFOID playerEventID;
    public System.Collections.Generic.List<GSFQuestAwardElement> questAwardElements;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerEventID);
      output.Write(questAwardElements);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerEventID = (GSFOID)input.ReadObject(typeof(GSFOID));
      // Award elements arrive as a list read after the event OID, mirroring the write order of the
      // response.
      this.questAwardElements = input.ReadObjectList<GSFQuestAwardElement>();
    }
  }
}
