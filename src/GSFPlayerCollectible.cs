
/// <summary>
/// Extends an asset container with a numeric amount and a collectible identifier, written after the
/// base members.
/// </summary>
public class GSFPlayerCollectible : GSFAssetContainer
{
    /// <summary>
    /// A double on the wire, so it can hold fractional amounts, read back with ReadDouble.
    /// </summary>
    public double amount;
    public GSFOID collectibleId;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (amount);
        output.Write (collectibleId);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        amount = input.ReadDouble ();
        collectibleId = (GSFOID)input.ReadObject (typeof(GSFOID));
    }
}
