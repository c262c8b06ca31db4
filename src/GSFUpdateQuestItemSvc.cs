 
/// <summary>
/// Client side Stub for service: UpdateQuestItemSvc
/// </summary>
public class GSFUpdateQuestItemSvc : GSFClientService
{
    public GSFUpdateQuestItemSvc() { }

    /// <summary>
    /// Request with five fields in a fixed wire order: three GSFOIDs (inventory, npc, zone), the
    /// placed text, then a GSFObjectPosition.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID questInventoryId;
        public GSFOID placedNpcId;
        public GSFOID placedZoneId;
        public string placedText;
        public GSFObjectPosition placedObjectPosition;

        public GSFRequest(GSFOID questInventoryId,
                          GSFOID placedNpcId,
                          GSFOID placedZoneId,
                          string placedText,
                          GSFObjectPosition placedObjectPosition)
        {
            this.questInventoryId = questInventoryId;
            this.placedNpcId = placedNpcId;
            this.placedZoneId = placedZoneId;
            this.placedText = placedText;
            this.placedObjectPosition = placedObjectPosition;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);



            // The three GSFOIDs share one type, so a mismatch between this write order and the
            // read order in DeserializeMembers would raise no error. The ids would simply land in
            // the wrong fields; keep both lists in step.
            output.Write(this.questInventoryId);
            output.Write(this.placedNpcId);
            output.Write(this.placedZoneId);
            output.Write(this.placedText);
            // The position object is written last, and DeserializeMembers reads it last with
            // ReadObject and the GSFObjectPosition type.
            output.Write(this.placedObjectPosition);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Each id is read through ReadObject with GSFOID and then cast. The order of the three
            // reads must match the three writes above exactly.
            this.questInventoryId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.placedNpcId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.placedZoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.placedText = input.ReadString();
            this.placedObjectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
        }
    }

    /// <summary>
    /// Response that adds one isUpdated flag after the base response members.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public bool isUpdated;
        
        public GSFResponse() {}

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.isUpdated);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Read with ReadBool to match the bool written in SerializeMembers.
            this.isUpdated = input.ReadBool();
        }
    }
}
