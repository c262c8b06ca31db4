/*
 * Defines a kind of player stat by name, by whether it belongs to an avatar, and by an optional
 * GSFValue tag. These are serialized after the asset container's members.
 */
using System;
public class GSFPlayerStatsType : GSFAssetContainer
{
    /// <summary>
    /// Members take the implicit values 0 through 8 in declaration order, with ENERGY as 0 and
    /// TOKEN as 8, so inserting or reordering members changes their numbers.
    /// </summary>
    public enum GSFValue
        : int
    {
        ENERGY,
        EXPERIENCE,
        SATISFACTION,
        MONEY,
        POINTS,
        LEVEL,
        ESTORE,
        TENDER,
        TOKEN

    };

    public Nullable<GSFValue> v;
    public bool isAvatar;
    public string name;

    public GSFPlayerStatsType()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.v, typeof(GSFValue));
        output.Write(this.isAvatar);
        output.Write(this.name);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        // The result is cast to the nullable enum, so a null written for v reads back as null.
        this.v = (Nullable<GSFValue>)input.ReadEnum(typeof(GSFValue));
        this.isAvatar = input.ReadBool();
        this.name = input.ReadString();
    }
}
