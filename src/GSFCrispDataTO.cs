/// <summary>
/// Transport object holding an action ID, a message, an optional expiry date and a confirmation
/// flag, serialized after the base members in a fixed order.
/// </summary>
public class GSFCrispDataTO : GSFTransportObject
{
    public GSFOID crispActionID;
    public string crispMessage;
    public System.Nullable<System.DateTime> crispExpiryDate;
    public bool crispConfirmed;
    public GSFCrispDataTO () : base()
    {
    }
    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (crispActionID);
        output.Write (crispMessage);
        output.Write (crispExpiryDate);
        output.Write (crispConfirmed);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        crispActionID = (GSFOID)input.ReadObject (typeof (GSFOID));
        crispMessage = input.ReadString ();
        // The date uses its own reader, ReadUtcDate, rather than ReadObject, and its result goes
        // into a nullable DateTime field.
        crispExpiryDate = input.ReadUtcDate ();
        crispConfirmed = input.ReadBool ();
    }
}
