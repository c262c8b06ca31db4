/*
 * Sends a parent OID and an inventory OID together with a slot OID, a rotation string, a position,
 * maze and maze-piece OIDs, an ordinal, an optional action code and dynamic attribute strings. The
 * response has no fields of its own. Both serialize methods walk the ten fields in declaration
 * order after the base members.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAttachAndPlaceItemSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID parentID;
    public GSFOID inventoryID;
    public GSFOID slotID;
    public string rotation;
    public GSFObjectPosition objectPosition;
    public GSFOID playerMazeID;
    public GSFOID playerMazePiecesID;
    public int ordinal;
    public Nullable<System.Int32> action;
    public System.Collections.Generic.List<System.String> dynamicAttributes;

    /// <summary>
    /// Every argument is required. action and dynamicAttributes may be null, and both are written
    /// as given.
    /// </summary>
    public GSFRequest(GSFOID parentID, GSFOID inventoryID, GSFOID slotID, string rotation, GSFObjectPosition objectPosition, GSFOID playerMazeID, GSFOID playerMazePiecesID, int ordinal, Nullable<System.Int32> action, System.Collections.Generic.List<System.String> dynamicAttributes) : base() {
      this.parentID = parentID;
      this.inventoryID = inventoryID;
      this.slotID = slotID;
      this.rotation = rotation;
      this.objectPosition = objectPosition;
      this.playerMazeID = playerMazeID;
      this.playerMazePiecesID = playerMazePiecesID;
      this.ordinal = ordinal;
      this.action = action;
      this.dynamicAttributes = dynamicAttributes;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(parentID);
      output.Write(inventoryID);
      output.Write(slotID);
      output.Write(rotation);
      output.Write(objectPosition);
      output.Write(playerMazeID);
      output.Write(playerMazePiecesID);
      output.Write(ordinal);
      output.Write(action);
      output.Write(dynamicAttributes);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.slotID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.rotation = input.ReadString();
      this.objectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
      this.playerMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.playerMazePiecesID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.ordinal = input.ReadInt();
      // action is nullable, so it is read through ReadObject with the Nullable<Int32> type, unlike
      // the plain ordinal just above, which uses ReadInt.
      this.action = (Nullable<System.Int32>)input.ReadObject(typeof(Nullable<System.Int32>));
      // The attribute list is the last value read, matching its place as the last write.
      this.dynamicAttributes = input.ReadObjectList<System.String>();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
