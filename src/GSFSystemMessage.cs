using System;
		
/// <summary>
/// A message broadcast to users; these messages may be targeted based on filters and criteria
/// </summary>
public class GSFSystemMessage : GSFAssetContainer {
    /// <summary>
    /// the non-localized text of the message to send
    /// </summary>
    public GSFOID cannedMessageID;
    /// <summary>
    /// the time on which this message should be displayed
    /// </summary>
    public DateTime? startTime;
    /// <summary>
    /// the user group that should receive this message, or null if this message should go to all users
    /// </summary>
    public string groupFilter;

    /// <summary>
    /// Constructs a new GSFSystemMessage.
    /// </summary>
    public GSFSystemMessage() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);

        // The message is sent as a canned message ID, not as text.
        output.Write(this.cannedMessageID);
        // The start time is nullable and is written in its slot even when unset.
        output.Write(this.startTime);
        // A null group filter means every user gets the message.
        output.Write(this.groupFilter);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        this.cannedMessageID = (GSFOID)input.ReadObject(typeof(GSFOID));
        // The start time is read back as UTC.
        this.startTime = input.ReadUtcDate();
        this.groupFilter = input.ReadString();
    }
}
