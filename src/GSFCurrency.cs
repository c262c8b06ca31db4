/// <summary>
/// Serializable record on GSFAssetContainer adding a stats type ID and an optional default flag,
/// written and read after the base members.
/// </summary>
public class GSFCurrency : GSFAssetContainer
{
    public GSFOID statsTypeId;

    public System.Nullable<bool> isDefault;

    public GSFCurrency () : base()
    {
    }

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (statsTypeId);
        output.Write (isDefault);
    }

    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        statsTypeId = (GSFOID)input.ReadObject (typeof (GSFOID));
        // Cast to bool? so a null from ReadObject leaves isDefault null rather than throwing as a
        // plain bool unbox would.
        isDefault = (System.Nullable<bool>)input.ReadObject (typeof (System.Nullable<bool>));
    }
}
