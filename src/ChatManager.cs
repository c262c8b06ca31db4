/*
 * Routes chat between the local UI and the chat service. Outgoing public and private text goes
 * through SendMessage to UserServiceCall. Incoming text arrives in one of three ways: as a
 * GSFChatNotify notification, as the send response for the player's own private message, or as
 * chat history. All three are funnelled into ProcessChat, which filters the text and hands it
 * either to the single PublicChat or to a per-partner PrivateChat kept in privateChats.
 * GetChatChannelTypes must complete first, because only its response assigns publicType and
 * privateType and starts listening for chat notifications.
 */
using System.Collections.Generic;

public class ChatManager : BaseCommunicationManager
{
    private PublicChat mPublicChat;
    /// <summary>
    /// The private chat currently shown to the user. ProcessChat may pick one automatically, and it
    /// is cleared whenever its chat is removed from privateChats.
    /// </summary>
    private PrivateChat mActivePrivateChat;

    /// <summary>
    /// Holds one PrivateChat per friend partner. GetPrivateChat creates them on demand, and they
    /// are pruned when the partner stops being a friend.
    /// </summary>
    private List<PrivateChat> mPrivateChats = new List<PrivateChat>();

    /// <summary>
    /// Channel types from the service, cached after the first response so later GetChatChannelTypes
    /// calls skip the request.
    /// </summary>
    private List<GSFChatChannelType> chatTypes;

    /// <summary>
    /// The LOCAL channel type; its oid marks public messages both when sending and when sorting
    /// incoming chat.
    /// </summary>
    private GSFChatChannelType publicType;

    /// <summary>
    /// The PRIVATE channel type; its oid selects the private send path and the private display
    /// branch in ProcessChat.
    /// </summary>
    private GSFChatChannelType privateType;

    /// <summary>
    /// True while HandleChatNotify is registered. It prevents double registration and also gates
    /// the display of public messages in ProcessChat.
    /// </summary>
    private bool mHandlingChat;
    /// <summary>
    /// Parent widget that ChatMessage attaches player chat bubbles to; its visibility follows
    /// ShowChat.
    /// </summary>
    public UIFrame chatBubbleFrame;

    /// <summary>
    /// When false, public messages still pass through ProcessChat but are not shown as bubbles.
    /// </summary>
    private bool mShowingChat = true;

    /// <summary>
    /// When false, SendMessage drops every outgoing message without calling the service; CleanUp
    /// turns it back on.
    /// </summary>
    public bool enabled = true;

    /// <summary>
    /// Resets per-session chat state: re-enables sending, discards every private chat and clears
    /// the active one, while the public chat and the cached channel types are kept.
    /// </summary>
    public void CleanUp()
    {
        enabled = true;
        privateChats.Clear();
        mActivePrivateChat = null;
    }

    /// <summary>
    /// Strength of filtering in GetFilteredMessage. None keeps the text, Replace turns each run of
    /// two or more '#' into '...', Cutoff also drops everything after the first '...', and All
    /// replaces the whole message with '...'.
    /// </summary>
    private enum FilterLevel
    {
        None,
        Replace,
        Cutoff,
        All
    }

    /// <summary>
    /// Private so that the static mInstance is the only instance; the public chat object lives as
    /// long as the manager.
    /// </summary>
    private ChatManager()
    {
        mPublicChat = new PublicChat();
    }

    private static ChatManager mInstance = new ChatManager();

    public static ChatManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Sends on the public channel without the IsChatAllowed check that PublicChat performs.
    /// </summary>
    public void PublicQuickChat(string message)
    {
        this.SendMessage(message, publicType.oid, null, null);
    }

    /// <summary>
    /// Only sends when the client allows chat. Otherwise it shows a warning whose text depends on
    /// whether a parent has blocked chat.
    /// </summary>
    public void PublicChat(string message)
    {
        if (ClientManager.Instance.IsChatAllowed)
        {
            this.SendMessage(message, publicType.oid, null, null);
        }
        else
        {
            if (ClientManager.Instance.IsChatBlockedByParent)
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "Chat is off. Your parent can turn on chat \nby clicking the Activate button in your\n registration email.");
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", Localization.Instance.Get("LOC_Chat_Disabled"));
            }

        }
    }

    /// <summary>
    /// Same permission check as PublicChat, but sends on the private channel with recipient as the
    /// target.
    /// </summary>
    public void PrivateChat(string message, GSFOID recipient)
    {
        if (ClientManager.Instance.IsChatAllowed)
        {
            this.SendMessage(message, privateType.oid, recipient, null);
        }
        else
        {
            if (ClientManager.Instance.IsChatBlockedByParent)
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "Chat is off. Your parent can turn on chat \nby clicking the Activate button in your\n registration email.");
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", Localization.Instance.Get("LOC_Chat_Disabled"));
            }     
        }

    }

    public PublicChat publicChat
    {
        get
        {
            return mPublicChat;
        }
    }

    public List<PrivateChat> privateChats
    {
        get
        {
            return mPrivateChats;
        }
    }

    public PrivateChat activePrivateChat
    {
        get
        {
            return mActivePrivateChat;
        }
        set
        {
            mActivePrivateChat = value;
        }
    }

    /// <summary>
    /// Outside Play edit mode a request to show chat is forced to false, so bubbles stay hidden
    /// there; a request to hide is always honoured.
    /// </summary>
    public void ShowChat(bool pEnable)
    {
        if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play && pEnable == true)
            pEnable = false;

        mShowingChat = pEnable;
        if (chatBubbleFrame != null)
        {
            chatBubbleFrame.visible = pEnable;
        }
    }

    /// <summary>
    /// Returns null and clears the active chat when playerId is not a friend, because
    /// GetPrivateChat only creates chats for friends.
    /// </summary>
    public PrivateChat SetActivePrivateChat(GSFOID playerId)
    {
        mActivePrivateChat = GetPrivateChat(playerId);
        return mActivePrivateChat;
    }

    /// <summary>
    /// Removes at most one chat whose partner no longer has a friend name and returns true. It
    /// stops right after Remove so the foreach never continues over the changed list, so a caller
    /// must repeat the call until it returns false to clear every stale chat.
    /// </summary>
    public bool UpdateChatListFromFriendListUpdate()
    {
        foreach (PrivateChat c in privateChats)
        {
            string name = FriendManager.Instance.GetFriendName(c.chatPartner);
            if (name == null)
            {
                if (mActivePrivateChat == c)
                {
                    mActivePrivateChat = null;
                }
                privateChats.Remove(c);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same single-removal pattern as UpdateChatListFromFriendListUpdate, but matches the partner
    /// id directly and announces the removal through a notification.
    /// </summary>
    public bool RemovePrivateChatFromDeletedFriend(GSFOID playerId)
    {
        foreach (PrivateChat c in privateChats)
        {
            if (c.chatPartner == playerId)
            {
                if (mActivePrivateChat == c)
                {
                    mActivePrivateChat = null;
                }
                privateChats.Remove(c);
                NotificationService<int>.Notify("RemovePrivateChatFromDeletedFriend", 0);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Calling this again is harmless, because the mHandlingChat flag keeps the handler from being
    /// added twice when channel types are requested again.
    /// </summary>
    public void StartChatNotifications()
    {
        if (!mHandlingChat)
        {
            NotificationService<GSFClientNotify>.AddListener("GSFChatNotify", HandleChatNotify);
            mHandlingChat = true;
        }
    }

    public void StopChatNotifications()
    {
        if (mHandlingChat)
        {
            NotificationService<GSFClientNotify>.RemoveListener("GSFChatNotify", HandleChatNotify);
            mHandlingChat = false;
        }
    }

    /// <summary>
    /// Counts chats whose latest entry is unread, as PrivateChat.HasUnReadChat reports it, not the
    /// total number of unread entries.
    /// </summary>
    public int GetUnreadPrivateChatNum()
    {
        int i = 0;
        if (privateChats != null)
        {

            foreach (PrivateChat c in privateChats)
            {
                if (c.HasUnReadChat())
                {
                    i++;
                }
            }
        }
        return i;
    }

    void HandleLayout(string path, TreeNode node, object param)
    {
        UIManager.Instance.SerializeFrom(node);
    }

    /// <summary>
    /// Returns the first chat in list order whose latest entry is unread, or null if there is none.
    /// </summary>
    private PrivateChat GetUnReadPrivateChat()
    {
        PrivateChat resutl = null;
        foreach (PrivateChat c in privateChats)
        {
            if (c.HasUnReadChat())
            {
                resutl = c;
                break;
            }
        }
        return resutl;
    }

    /// <summary>
    /// Finds or creates the chat for playerId, but only when FriendManager knows a name for that
    /// player; non-friends get null and no chat is created. The loop does not stop at a match, so
    /// when partners are duplicated the last match wins.
    /// </summary>
    private PrivateChat GetPrivateChat(GSFOID playerId)
    {
        PrivateChat ret = null;
        if (FriendManager.Instance.GetFriendName(playerId) != null)
        {
            foreach (PrivateChat c in privateChats)
            {
                if (c.chatPartner == playerId)
                {
                    ret = c;
                }
            }
            if (ret == null)
            {
                ret = new PrivateChat();
                ret.chatPartner = playerId;
                privateChats.Add(ret);
            }
        }
        return ret;
    }

    /// <summary>
    /// Common path for every received or echoed message, and blank or null text is dropped. Own
    /// messages are keyed by recipient and other messages by sender, so both sides of a
    /// conversation land in the same PrivateChat.
    /// </summary>
    private void ProcessChat(GSFOID chatChannelType, GSFOID senderID, GSFOID recipientID, string message, int? offenceCategoryID, List<string> categories)
    {
        if (message == null || message.Trim().Length <= 0)
        {
            return;
        }
        bool ownMessage = false;
        if (ClientManager.Instance.player.oid.Equals(senderID))
        {
            ownMessage = true;
        }
        // Text containing '#' is treated as masked and always filtered at the Sexual level, which
        // is Cutoff. For example, 'hi #### there' becomes 'hi ... there' and is then cut to 'hi
        // ...'.
        if (message.Contains("#"))
        {
            message = GetFilteredMessage(message, CrispOffenceCode.Sexual, ownMessage);
        }
        // Public messages are shown only while notifications are handled and bubbles are enabled;
        // private messages are shown only while the client allows chat.
        if (chatChannelType == publicType.oid && mHandlingChat)
        {
            if (mShowingChat)
                mPublicChat.DisplayChat(message, senderID);
        }
        else if (chatChannelType == privateType.oid && ClientManager.Instance.IsChatAllowed)
        {
            PrivateChat privateChat;
            if (ownMessage)
            {
                privateChat = GetPrivateChat(recipientID);
            }
            else
            {
                privateChat = GetPrivateChat(senderID);
            }
            // The unread count is taken before this message is added. So when at most one chat is
            // unread and nothing is active, the chat receiving this message becomes active; for a
            // non-friend the active chat stays null.
            if (GetUnreadPrivateChatNum() <= 1 && mActivePrivateChat == null)
            {
                mActivePrivateChat = privateChat;
            }
            // Messages from or to non-friends have no PrivateChat, so nothing is shown and no
            // sound plays.
            if (privateChat != null)
            {
                privateChat.DisplayChat(senderID, message, ChatPrivacy.privateChat);
                SoundManager.Instance.PlayMapped("ChatMessage:onMouseClick", SoundManager.VolumeSource.Sounds);
            }
        }
    }

    /// <summary>
    /// Maps an offence code to a FilterLevel and applies it. PII is masked only in the sender's own
    /// message and is hidden completely for everyone else. Relationship, Flooding and unknown codes
    /// leave the text unchanged. Cutoff keeps the text up to and including the first '...' in the
    /// message, which may be one already present before the masked run.
    /// </summary>
    private string GetFilteredMessage(string message, CrispOffenceCode offence, bool ownMessage)
    {
        FilterLevel filterLevel = FilterLevel.None;
        switch (offence)
        {
            case CrispOffenceCode.Profanity:
                filterLevel = FilterLevel.All;
                break;
            case CrispOffenceCode.PII:
                if (ownMessage)
                {
                    filterLevel = FilterLevel.Replace;
                }
                else
                {
                    filterLevel = FilterLevel.All;
                }
                break;
            case CrispOffenceCode.Sexual:
            case CrispOffenceCode.Rude:
            case CrispOffenceCode.Hate:
            case CrispOffenceCode.Spam:
            case CrispOffenceCode.Illegal:
            case CrispOffenceCode.Bully:
            case CrispOffenceCode.SelfHarm:
                filterLevel = FilterLevel.Cutoff;
                break;
            case CrispOffenceCode.Relationship:
            case CrispOffenceCode.Flooding:
                break;
            default:
                break;
        }
        if (filterLevel == FilterLevel.All)
        {
            message = "...";
        }
        else if (filterLevel == FilterLevel.Replace)
        {
            string pattern = "#{2,}";
            message = System.Text.RegularExpressions.Regex.Replace(message, pattern, "...");
        }
        else if (filterLevel == FilterLevel.Cutoff)
        {
            string pattern = "#{2,}";
            message = System.Text.RegularExpressions.Regex.Replace(message, pattern, "...");
            if (message.Contains("..."))
            {
                message = message.Substring(0, message.IndexOf("...") + 3);
            }
        }
        return message;
    }

    /// <summary>
    /// Drives both send paths; a blank message is ignored and message must not be null. A private
    /// send routes its response to SendPrivateMessageResponseHandler, which echoes the filtered
    /// text locally. It also passes recipientId to PrivateChatErrorHandler as viewContext, so a
    /// failure can clear that partner's log.
    /// </summary>
    public void SendMessage(string message, GSFOID typeId, GSFOID recipientId, GSFOID playerChatGroupId)
    {
        if (message.Trim().Length <= 0)
        {
            return;
        }
        if (enabled)
        {
            if (typeId == privateType.oid)
            {
                UserServiceCall(GSFUserMessageTypes.SEND_MESSAGE, new GSFSendMessageSvc.GSFRequest(message, typeId, recipientId, playerChatGroupId), SendPrivateMessageResponseHandler, (session, response, request, viewContext) => PrivateChatErrorHandler(session, response, request, recipientId));
            }
            else
            {
                UserServiceCall(GSFUserMessageTypes.SEND_MESSAGE, new GSFSendMessageSvc.GSFRequest(message, typeId, recipientId, playerChatGroupId), SendMessageResponseHandler, ErrorHandler);
            }
        }
    }

    /// <summary>
    /// Logs the error and warns on either CRISP app code. It then clears the whole log of the chat
    /// with the failed recipient, posts a privateChatStatus notification and calls the base handler
    /// directly, so the warning in this class's ErrorHandler override is not shown a second time.
    /// </summary>
    protected void PrivateChatErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
        if (response.AppCode == GSFUserAC.CRISP_UNAVAILABLE || response.AppCode == GSFUserAC.CRISP_NOT_RESPONDING)
        {   
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", Localization.Instance.Get("LOC_Chat_Error"));
        }
        GSFOID failedRecipient = (viewContext != null && viewContext.Length > 0) ? viewContext[0] as GSFOID : null;
        foreach (PrivateChat c in privateChats)
        {
            if (failedRecipient != null && c.chatPartner == failedRecipient)
            {
                c.chatLog.Clear();
            }
        }
        NotificationService<string>.Notify("privateChatStatus", "private chat error");
        base.ErrorHandler(session, response, request);
    }

    /// <summary>
    /// With a cached list it re-announces the list on ChatChannelEvent and makes sure notifications
    /// are on. Without a cache it requests the list, and the response handler does the same after
    /// caching it.
    /// </summary>
    public void GetChatChannelTypes()
    {
        if (chatTypes != null)
        {
            NotificationService<List<GSFChatChannelType>>.Notify("ChatChannelEvent", chatTypes);
            StartChatNotifications();
        }
        else
        {
            UserServiceCall(GSFUserMessageTypes.GET_CHAT_CHANNEL_TYPES, new GSFGetChatChannelTypesSvc.GSFRequest(), GetChatChannelTypesResponseHandler, ErrorHandler);
        }
    }

    /// <summary>
    /// Requests history with no filters. Each returned entry goes through ProcessChat, so history
    /// obeys the same filtering, friend and permission rules as live chat.
    /// </summary>
    public void GetPlayerChatHistory()
    {
        UserServiceCall(GSFUserMessageTypes.GET_PLAYER_CHAT_HISTORY, new GSFGetPlayerChatHistorySvc.GSFRequest(null, null, null, null), GetPlayerChatHistoryResponseHandler, ErrorHandler);
    }

    public void AccectPrivateChatInvite(GSFOID chatGroupId)
    {
        UserServiceCall(GSFUserMessageTypes.ACCEPT_PRIVATE_CHAT_GROUP_INVITE, new GSFAcceptPrivateChatGroupInviteSvc.GSFRequest(chatGroupId, ClientManager.Instance.player.oid), AccectPrivateChatInviteResponseHandler, ErrorHandler);
    }

    public void DeclinePrivateChatInvite(GSFOID chatGroupId)
    {
        UserServiceCall(GSFUserMessageTypes.DECLINE_PRIVATE_CHAT_GROUP_INVITE, new GSFDeclinePrivateChatGroupInviteSvc.GSFRequest(chatGroupId, ClientManager.Instance.player.oid), DeclinePrivateChatInviteResponseHandler, ErrorHandler);
    }

    public void StartPrivateGroup(List<GSFOID> playerIds, string groupName)
    {
        UserServiceCall(GSFUserMessageTypes.START_PRIVATE_CHAT_GROUP, new GSFStartPrivateChatGroupSvc.GSFRequest(playerIds, groupName), StartPrivateGroupResponseHandler, ErrorHandler);
    }

    public void LeavePrivateGroup(GSFOID chatGroupId)
    {
        UserServiceCall(GSFUserMessageTypes.LEAVE_PRIVATE_GROUP, new GSFLeavePrivateGroupSvc.GSFRequest(chatGroupId), LeavePrivateGroupResponseHandler, ErrorHandler);
    }

    public void RejoinPrivateChatGroup(GSFOID chatGroupId)
    {
        UserServiceCall(GSFUserMessageTypes.REJOIN_PRIVATE_CHAT_GROUP, new GSFRejoinPrivateChatGroupSvc.GSFRequest(chatGroupId), RejoinPrivateChatGroupResponseHandler, ErrorHandler);
    }

    public void SendPrivateChatGroupInvite(GSFOID chatGroupId, GSFOID playerId)
    {
        UserServiceCall(GSFUserMessageTypes.SEND_PRIVATE_CHAT_GROUP_INVITE, new GSFSendPrivateChatGroupInviteSvc.GSFRequest(chatGroupId, playerId), SendPrivateChatGroupInviteResponseHandler, ErrorHandler);
    }

    /// <summary>
    /// Incoming messages are addressed to the local player, so the player's oid is passed as
    /// recipient and ProcessChat keys the chat by sender. A null message is only logged here, since
    /// ProcessChat drops it anyway.
    /// </summary>
    private void HandleChatNotify(GSFClientNotify response)
    {
        GSFChatNotify.GSFRequest chatNotify = (GSFChatNotify.GSFRequest)response.Body;
        if (chatNotify.msg == null)
        {
            UnityEngine.Debug.LogError("Chat message is null!");
        }
        ProcessChat(chatNotify.typeID, chatNotify.senderID, ClientManager.Instance.player.oid, chatNotify.msg, chatNotify.offenceGroup, chatNotify.categories);
    }

    private void SendMessageResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    /// <summary>
    /// The response carries the filtered form of the player's own private message. Passing the
    /// player as sender makes ProcessChat file it under chatResponse.recipientId.
    /// </summary>
    private void SendPrivateMessageResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFSendMessageSvc.GSFResponse chatResponse = (GSFSendMessageSvc.GSFResponse)response.Body;
        this.ProcessChat(privateType.oid, ClientManager.Instance.player.oid, chatResponse.recipientId, chatResponse.filteredMessage, chatResponse.offenceGroup, chatResponse.categories);
    }

    /// <summary>
    /// Picks the LOCAL type as public and the PRIVATE type as private; if the list holds several of
    /// one kind, the last one wins. Listeners are told about the types before chat notifications
    /// start.
    /// </summary>
    private void GetChatChannelTypesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetChatChannelTypesSvc.GSFResponse chatChannelResponse = (GSFGetChatChannelTypesSvc.GSFResponse)response.Body;
        chatTypes = chatChannelResponse.chatChannelTypes;
        foreach (GSFChatChannelType type in chatTypes)
        {
            if (type.v == GSFChatChannelType.GSFValue.LOCAL)
            {
                publicType = type;
            }
            else if (type.v == GSFChatChannelType.GSFValue.PRIVATE)
            {
                privateType = type;
            }
        }
        NotificationService<List<GSFChatChannelType>>.Notify("ChatChannelEvent", chatTypes);
        StartChatNotifications();
    }

    private void GetPlayerChatHistoryResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerChatHistorySvc.GSFResponse chatResponse = (GSFGetPlayerChatHistorySvc.GSFResponse)response.Body;
        foreach (GSFPlayerChat chat in chatResponse.playerChatList)
        {
            ProcessChat(chat.chatChannelTypeID, chat.playerID, chat.recipientPlayerID, chat.message, null, null);
        }
        // Listeners are notified only after every history entry has been processed into the chat
        // objects.
        NotificationService<List<GSFPlayerChat>>.Notify("ChatHistoryEvent", chatResponse.playerChatList);
    }
    private void AccectPrivateChatInviteResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void DeclinePrivateChatInviteResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void StartPrivateGroupResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void LeavePrivateGroupResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void RejoinPrivateChatGroupResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void SendPrivateChatGroupInviteResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    /// <summary>
    /// Shows the chat-error warning for either CRISP app code before delegating, so every
    /// non-private request gives the same feedback.
    /// </summary>
    protected override void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (response.AppCode == GSFUserAC.CRISP_UNAVAILABLE || response.AppCode == GSFUserAC.CRISP_NOT_RESPONDING)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", Localization.Instance.Get("LOC_Chat_Error"));
        }

        base.ErrorHandler(session, response, request);
    }
}
