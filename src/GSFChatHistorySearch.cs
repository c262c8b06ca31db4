/// <summary>
/// Describes a chat history query by sender, a UTC time window, optional paging and a bit mask of
/// channel kinds.
/// </summary>
public class GSFChatHistorySearch : MelsaVoObject {
    /// <summary>
    /// The flags are single bits: PRIVATE is 1, PUBLIC 2 and GROUP 4, so private plus group is 1 |
    /// 4 = 5. ALL is 255, which sets all eight low bits and so includes all three named kinds.
    /// </summary>
    public const int CHAT_SEARCH_ALL = 255;
    public const int CHAT_SEARCH_PRIVATE = 1;
    public const int CHAT_SEARCH_PUBLIC = 2;
    public const int CHAT_SEARCH_GROUP = 4;
    public GSFOID senderPlayerID;
    public System.Nullable<System.DateTime> startTS;
    public System.Nullable<System.DateTime> endTS;
    public System.Nullable<int> pageStart;
    public System.Nullable<int> pageSize;
    public int searchFlags;
    public GSFChatHistorySearch() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(senderPlayerID);
        output.Write(startTS);
        output.Write(endTS);
        output.Write(pageStart);
        output.Write(pageSize);
        output.Write(searchFlags);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        startTS = input.ReadUtcDate();
        endTS = input.ReadUtcDate();
        // pageStart and pageSize are read as Nullable<int> objects and can be null, while
        // searchFlags is a plain int.
        pageStart = (System.Nullable<int>)input.ReadObject(typeof(System.Nullable<int>));
        pageSize = (System.Nullable<int>)input.ReadObject(typeof(System.Nullable<int>));
        searchFlags = input.ReadInt();
    }
}
