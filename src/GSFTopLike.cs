using System;
		
/// <summary>
/// Liked content. Can be a maze, prop, costume, user page, or system message.
/// </summary>
public class GSFTopLike : GSFTransportObject {
    /// <summary>
    /// The ID of the liked content.
    /// </summary>
    public GSFOID objectID;
    /// <summary>
    /// How many likes the content has.
    /// </summary>
    public int likeCount;
    /// <summary>
    /// When the content was last liked, read back as UTC.
    /// </summary>
    public DateTime? lastLikeTime;
    /// <summary>
    /// The kind of liked content, sent as an int code.
    /// </summary>
    public int likedObjectType;

    /// <summary>
    /// Constructs a new GSFTopLike.
    /// </summary>
    public GSFTopLike() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);

        // The wire order is ID, count, time, type.
        output.Write(this.objectID);
        output.Write(this.likeCount);
        output.Write(this.lastLikeTime);
        output.Write(this.likedObjectType);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        // This mirrors the write order.
        this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.likeCount = input.ReadInt();
        this.lastLikeTime = input.ReadUtcDate();
        this.likedObjectType = input.ReadInt();
    }
}
