/*
 * Holds the log for one conversation partner and reports its unread state to ChatManager; in free
 * play mode it shows and reports nothing.
 */
using System.Collections.Generic;

public class PrivateChat : ChatBase
{
    public GSFOID chatPartner;

    public PrivateChat()
    {
    }

    /// <summary>
    /// Does nothing for blank text. Otherwise it logs the entry, refreshes the open chat view only
    /// when this is the active chat, and always refreshes the recent-chat list.
    /// </summary>
    public void DisplayChat(GSFOID sendId, string message, ChatPrivacy privacy)
    {
        if (GameSettings.isFreePlayMode)
            return;

        if (message.Trim().Length <= 0)
        {
            return;
        }
        ChatEntry entry = new ChatEntry(sendId, message, privacy);
        AddChatEntry(entry);

        if (ChatManager.Instance.activePrivateChat == this)
        {
            NotificationService<PrivateChat>.Notify("chatLogUpdate", ChatManager.Instance.activePrivateChat);
        }
        NotificationService<List<PrivateChat>>.Notify("RecentChatListUpdate", ChatManager.Instance.privateChats);
    }

    public int GetUnReadLogNumber()
    {
        if (GameSettings.isFreePlayMode)
            return 0;

        int i = 0;
        foreach (ChatEntry entry in mChatLog)
        {
            if (!entry.read)
            {
                i++;
            }
        }
        return i;
    }

    /// <summary>
    /// Looks only at the newest entry, so a chat counts as unread exactly when its last message is
    /// unread, however many earlier ones are.
    /// </summary>
    public bool HasUnReadChat()
    {
        if (GameSettings.isFreePlayMode)
            return false;

        if (mChatLog.Count > 0)
        {
            ChatEntry entry = (ChatEntry)mChatLog[mChatLog.Count - 1];
            return !entry.read;
        }
        return false;
    }
}
