/*
 * Sends twelve fields: quest and item IDs, an instance UUID string, a count, a spawn point, a zone
 * and a position, plus a second set of placed NPC, zone, text and position values. It receives a
 * list of quest inventory OIDs. SerializeMembers writes the base members and then all twelve
 * fields in declaration order. DeserializeMembers reads them in the same order with the reader
 * that fits each type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAddQuestItemSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerQuestId;
    public GSFOID questId;
    public string itemInstanceUUID;
    public GSFOID itemId;
    public int count;
    public string spawnPoint;
    public GSFOID zoneId;
    public GSFObjectPosition objectPosition;
    public GSFOID placedNpcId;
    public GSFOID placedZoneId;
    public string placedText;
    public GSFObjectPosition placedObjectPosition;

    /// <summary>
    /// The constructor has no defaults, so all twelve values must be supplied, though any reference
    /// among them may be null.
    /// </summary>
    public GSFRequest(GSFOID playerQuestId, GSFOID questId, string itemInstanceUUID, GSFOID itemId, int count, string spawnPoint, GSFOID zoneId, GSFObjectPosition objectPosition, GSFOID placedNpcId, GSFOID placedZoneId, string placedText, GSFObjectPosition placedObjectPosition) : base() {
      this.playerQuestId = playerQuestId;
      this.questId = questId;
      this.itemInstanceUUID = itemInstanceUUID;
      this.itemId = itemId;
      this.count = count;
      this.spawnPoint = spawnPoint;
      this.zoneId = zoneId;
      this.objectPosition = objectPosition;
      this.placedNpcId = placedNpcId;
      this.placedZoneId = placedZoneId;
      this.placedText = placedText;
      this.placedObjectPosition = placedObjectPosition;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerQuestId);
      output.Write(questId);
      output.Write(itemInstanceUUID);
      output.Write(itemId);
      output.Write(count);
      output.Write(spawnPoint);
      output.Write(zoneId);
      output.Write(objectPosition);
      output.Write(placedNpcId);
      output.Write(placedZoneId);
      output.Write(placedText);
      output.Write(placedObjectPosition);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.questId = (GSFOID)input.ReadObject(typeof(GSFOID));
      // Strings are read by ReadString, OIDs and positions by ReadObject with a cast, and count by
      // ReadInt. For example, the fourth value on the wire is the itemId OID, which follows
      // playerQuestId, questId and the UUID string.
      this.itemInstanceUUID = input.ReadString();
      this.itemId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.count = input.ReadInt();
      this.spawnPoint = input.ReadString();
      this.zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.objectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
      // placedNpcId and placedZoneId are both OIDs and sit side by side. Swapping their lines
      // would not fail at runtime; it would only exchange the two values.
      this.placedNpcId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.placedZoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.placedText = input.ReadString();
      this.placedObjectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public System.Collections.Generic.List<GSFOID> questInventoryIds;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(questInventoryIds);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.questInventoryIds = input.ReadObjectList<GSFOID>();
    }
  }
}
