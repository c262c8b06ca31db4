		
/// <summary>
/// Represents the unit of measure for paid towers.
/// </summary>
public class GSFTier : GSFAssetContainer {
    /// <summary>
    /// Number of days before rotating.
    /// </summary>
    public short rotationDays;
    /// <summary>
    /// Amount of mazes to unlock when rotating.
    /// </summary>
    public short rotationRate;
    /// <summary>
    /// Unique identifier for reporting level.
    /// </summary>
    public GSFOID reportingLevelID;
    /// <summary>
    /// Indicates whether the tier is paid or not.
    /// </summary>
    public bool paid;
    /// <summary>
    /// Indicates whether the tier is for premium mazes.
    /// </summary>
    public bool premium;
    /// <summary>
    /// Indicates whether the tier is closed or not.
    /// </summary>
    public bool closed;
    /// <summary>
    /// Short pricing message explaining the benefit of purchasing this tier.
    /// </summary>
    public string pricingInfo;
    /// <summary>
    /// Amount of time in milliseconds after which if not purchased the tier will expire
    /// </summary>
    public short expiryPeriod;
    /// <summary>
    /// Used to order the list of tiers.
    /// </summary>
    public int ordinal;
    /// <summary>
    /// Indicates which tier to transition a player to upon expiry
    /// </summary>
    public GSFOID expiryTierID;

    /// <summary>
    /// Constructs a new GSFTier.
    /// </summary>
    public GSFTier() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);

        // The two rotation fields are shorts and are written before the reporting level ID.
        output.Write(this.rotationDays);
        output.Write(this.rotationRate);
        output.Write(this.reportingLevelID);
        output.Write(this.paid);
        output.Write(this.premium);
        output.Write(this.closed);
        output.Write(this.pricingInfo);
        // The expiry period is in milliseconds but held in a short, so at most 32767 ms.
        output.Write(this.expiryPeriod);
        output.Write(this.ordinal);
        // The expiry tier ID comes last in the layout.
        output.Write(this.expiryTierID);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        // The reads follow the write order exactly; a type change must be made on both sides.
        this.rotationDays = input.ReadShort();
        this.rotationRate = input.ReadShort();
        this.reportingLevelID = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.paid = input.ReadBool();
        this.premium = input.ReadBool();
        this.closed = input.ReadBool();
        this.pricingInfo = input.ReadString();
        this.expiryPeriod = input.ReadShort();
        this.ordinal = input.ReadInt();
        this.expiryTierID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
}
