/*
 * Holds the shared public chat log and its input widgets. Typed text goes through HandleInput to
 * ChatManager.PublicChat, and messages that come back through ChatManager are shown by DisplayChat
 * as bubbles above the sender and logged when the sender is close enough. NPC and system lines
 * enter the log through their own entry methods. Every logged entry is also pushed to the
 * PublicChatGrid widget when that widget exists.
 */
using UnityEngine;

public class PublicChat : ChatBase
{
    private const float fadeDelay = 5f;
    private const float fadeDuration = 0.5f;

    private UIInput mInputField;

    private UIButton mChatButton;

    /// <summary>
    /// Distance from the local avatar within which a public message is also written to the log;
    /// farther messages only get a bubble.
    /// </summary>
    private float mFullMessageRadius = 50;
    public PublicChat()
    {
    }

    public UIInput inputField
    {
        get
        {
            return mInputField;
        }
        set
        {
            mInputField = value;
        }
    }

    public UIButton chatButton
    {
        set
        {
            mChatButton = value;
        }
    }

    public void SetFullMessageRadius(float radius)
    {
        mFullMessageRadius = radius;
    }

    /// <summary>
    /// Enter, keypad Enter or a left click ends typing: non-empty text is sent, and either way
    /// focus leaves the field. The chat button is enabled only while typing with text present, and
    /// chatButton must be set before this runs.
    /// </summary>
    public override void HandleInput(KeyCode key)
    {
        if ((key == KeyCode.Return)
            || (key == KeyCode.KeypadEnter) || (key == KeyCode.Mouse0))
        {
            if (mInputField.text.Length > 0)
            {
                ChatManager.Instance.PublicChat(mInputField.text);
                mInputField.defaultText = string.Empty;
                UIManager.Instance.RemoveFocusFrom(mInputField);
                this.usingChat = false;
            }
            else
            {
                UIManager.Instance.RemoveFocusFrom(mInputField);
                this.usingChat = false;
            }
        }
        mChatButton.SetState(UIButton.State.Enabled, (usingChat && mInputField.text.Length > 0));
    }

    /// <summary>
    /// Skipped entirely during the loading screen. The sender must be the local avatar or a synced
    /// remote player, and unknown senders get nothing. With the default radius of 50, a sender 60
    /// units away gets a bubble but no log entry.
    /// </summary>
    public void DisplayChat(string message, GSFOID sender)
    {
        if (AWLoadingScreen.isActive)
            return;

        UnityEngine.Transform senderTransform = null;

        if (sender == ClientManager.Instance.player.oid)
        {
            senderTransform = AvatarManager.Instance.activeAvatarObject.transform;
        }
        else
        {
            GameObject go = PlayerInstancesManager.Instance.GetSyncPlayer(sender.ToLong());
            if (go != null)
            {
                senderTransform = go.transform;
            }
        }


        if (senderTransform == null)
        {
            return;
        }

        if (Vector3.Distance(senderTransform.position, AvatarManager.Instance.activeAvatarObject.transform.position) <= mFullMessageRadius)
        {
            // Public entries are marked read at once, so they never count as unread.
            ChatEntry chatEntry = new ChatEntry(sender, message, ChatPrivacy.publicChat);
            chatEntry.SetAsRead();
            AddChatEntry(chatEntry);

            // this is where we update the public chat log

            UIGrid grid = UIManager.Instance.root.FindWidget("PublicChatGrid") as UIGrid;
            if (grid != null)
            {
                USPopulatePublicChatGrid cg = grid.GetScript<USPopulatePublicChatGrid>();
                if (cg != null)
                {
                    cg.AddMessageToLog(chatEntry);
                }
            }
        }
        // display the message on top of the object
        new ChatMessage(message, senderTransform, fadeDelay, fadeDuration);
    }

    public void AddChatEntry(string ownerName, string message)
    {
        NPCChatEntry chatEntry = new NPCChatEntry(ownerName, message, ChatPrivacy.publicChat);
        AddChatEntry(chatEntry);

        // this is where we update the public chat log

        UIGrid grid = UIManager.Instance.root.FindWidget("PublicChatGrid") as UIGrid;
        if (grid != null)
        {
            USPopulatePublicChatGrid cg = grid.GetScript<USPopulatePublicChatGrid>();
            if (cg != null)
            {
                cg.AddMessageToLog(chatEntry);
            }
        }
    }

    public void AddSystemMessageEntry(string message)
    {
        SystemMessageEntry chatEntry = new SystemMessageEntry(message, ChatPrivacy.publicChat);
        AddChatEntry(chatEntry);

        UIGrid grid = UIManager.Instance.root.FindWidget("PublicChatGrid") as UIGrid;
        if (grid != null)
        {
            USPopulatePublicChatGrid cg = grid.GetScript<USPopulatePublicChatGrid>();
            if (cg != null)
            {
                cg.AddMessageToLog(chatEntry);
            }
        }
    }
}
