

/// <summary> 
/// This GSFLimit class contains all the attributes in the Limit element
/// </summary>
public class GSFLimit : GSFTransportObject
{
    /// <summary>
    /// A limit is found by object type, ptag, ordinal and level, and limitValue holds the limit
    /// itself. The three ints are nullable.
    /// </summary>
    public GSFOID objectTypeID;
    public string ptag;
    /// <summary>
    /// The nullable ints are read through ReadObject(typeof(int?)) and not ReadInt, so each one can
    /// be absent.
    /// </summary>
    public int? ordinal;
    public int? level;
    public int? limitValue;

    /// <summary>
    /// Constructor
    /// </summary>
    public GSFLimit()
    {
    }

    /// <summary>
    /// Serializes the fields of this GSFGsMessage instance for transmitting.
    /// </summary>
    /// <param name="protocol">The type of serialization protocol to being used.</param>
    /// <param name="output">The object to serialize into.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(objectTypeID);
        output.Write(ptag);
        // These are written as nullable ints. The reads must use the nullable form too, or null
        // handling breaks.
        output.Write(ordinal);
        output.Write(level);
        output.Write(limitValue);
    }

    /// <summary>
    /// Deserializes the fields of this GSFGsMessage instance from the input object.
    /// </summary>
    /// <param name="protocol">The type of serialization protocol to being used.</param>
    /// <param name="input">The object to deserialize from.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        objectTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
        ptag = input.ReadString();
        // The cast relies on ReadObject returning an int or null for this type.
        ordinal = (int?)input.ReadObject(typeof(int?));
        level = (int?)input.ReadObject(typeof(int?));
        limitValue = (int?)input.ReadObject(typeof(int?));
    }
}
