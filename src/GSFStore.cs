using System;

/// <summary>
/// A set of virtual goods for purchase by the player
/// </summary>
public class GSFStore : GSFAssetContainer {
    /// <summary>
    /// the date/time the store was created
    /// </summary>
    public DateTime? createDate;
    /// <summary>
    /// the id of the zone where this store is located
    /// </summary>
    public GSFOID zoneId;
    /// <summary>
    /// the id of the NPC that represents this store
    /// </summary>
    public GSFOID npcId;
    /// <summary>
    /// the spawn point where the NPC for this store is placed
    /// </summary>
    public string spawnPoint;

    /// <summary>
    /// Constructs a new GSFStore.
    /// </summary>
    public GSFStore() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        // Base container fields are written before the store's own four fields.
        base.SerializeMembers(protocol, output);

        // The date is nullable, so an unset create date is still written in its slot.
        output.Write(this.createDate);
        output.Write(this.zoneId);
        output.Write(this.npcId);
        output.Write(this.spawnPoint);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        // Dates are read back as UTC, whatever kind the DateTime had when written.
        this.createDate = input.ReadUtcDate();
        this.zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.npcId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.spawnPoint = input.ReadString();
    }
}
