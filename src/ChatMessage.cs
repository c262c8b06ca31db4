/*
 * Builds one floating chat bubble for a speaker. The constructor removes any earlier bubble for
 * the same model, then loads a layout asynchronously. The load callback fills in the text, resizes
 * the panel to fit it, adds popup and optional fade-out scripts and, when asked, pins the bubble
 * to the speaker's transform. Player bubbles use a per-model widget name, so each speaker keeps at
 * most one bubble, while NPC bubbles share one fixed name, so only one exists at a time. NPC text
 * is also copied into the public chat log.
 */
using System;

public class ChatMessage
{
    private const string mLayout = "UI/Layouts/Chat_Layout.txt";
    private const string mNPCLayout = "UI/Layouts/Chat_NPC_Layout.txt";
    private UnityEngine.Transform mModelTransform;
    private string mChatText;
    private USFadeOutAndDestroy fadeScript;
    private string mUniqueWidgetName;
    private float mFadeDelay;
    private float mFadeDuration;
    private bool mIsNPC;

    /// <summary>
    /// Horizontal screen offset given to the follow script for NPC bubbles.
    /// </summary>
    int chatLength = 210;

    /// <summary>
    /// When true, the bubble starts hidden and gets a USFollowTransform targeting the model; the
    /// four-argument constructor always leaves this true.
    /// </summary>
    private bool mFollowObject = true;

    /// <summary>
    /// modelTransform must not be null, since its object name builds the unique widget name.
    /// </summary>
    public ChatMessage(string chatText, UnityEngine.Transform modelTransform, float fadeDelay, float fadeDuration)
    {
        mChatText = chatText;
        mModelTransform = modelTransform;

        mFadeDelay = fadeDelay;
        mFadeDuration = fadeDuration;

        mUniqueWidgetName = "root uiwidget ChatBubble_Layout" +
            mModelTransform.gameObject.name;

        CreateMessage();
    }

    /// <summary>
    /// Adds NPC and follow options; a null modelTransform leaves the unique widget name unset.
    /// </summary>
    public ChatMessage(string chatText, UnityEngine.Transform modelTransform, float fadeDelay,
            float fadeDuration, bool followObject, bool IsNPC)
    {
        mIsNPC = IsNPC;
        mChatText = chatText;
        mModelTransform = modelTransform;
        mFadeDelay = fadeDelay;
        mFadeDuration = fadeDuration;
        mFollowObject = followObject;

        if (mModelTransform != null)
            mUniqueWidgetName = "root uiwidget ChatBubble_Layout" +
                mModelTransform.gameObject.name;

        CreateMessage();
    }

    /// <summary>
    /// Destroys the previous bubble before loading, since each layout load creates a fresh widget.
    /// For NPCs, only the shared NPC widget is checked.
    /// </summary>
    private void CreateMessage()
    {
        if (mIsNPC == true && UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC") != null)
            UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC").DestroySelf();
        else if (UIManager.Instance.root.FindWidget(mUniqueWidgetName) != null)
            UIManager.Instance.root.FindWidget(mUniqueWidgetName).DestroySelf();

        if (mIsNPC == true)
            DownloadManager.LoadAsset(mNPCLayout, OnNPCLayoutLoaded, typeof(TreeNode));
        else
            DownloadManager.LoadAsset(mLayout, OnLayoutLoaded, typeof(TreeNode));
    }

    private void OnNPCLayoutLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);

        UIWidget bubbleLayout = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");

        // bubbles are now attached to the game layout, not the hud layout.
        UIWidget Blackframe = UIManager.Instance.root.FindWidget("BackFrame", false);
        if (Blackframe != null)
        {
            bubbleLayout.ChangeParent(Blackframe);
        }

        if (mFollowObject == true)
            bubbleLayout.visible = false;

        UIWidget panel = bubbleLayout.FindWidget("Panel NPCChatBubble");

        UITextArea chatTA = bubbleLayout.FindWidget("Body") as UITextArea;
        chatTA.text = mChatText;

        // Derives a display name from the object name. For example, 'NPCBob(Clone)' becomes
        // 'npcbob(clone)', then 'bob(clone)', then 'bob', and finally 'Bob'.
        String NPCname = mModelTransform.name.ToLower();
        if (NPCname.StartsWith("npc"))
            NPCname = NPCname.Substring(3);

        if (NPCname.EndsWith("(clone)") == true)
        {
            NPCname = NPCname.Substring(0, NPCname.Length - 7);
        }

        Char firstLetter = NPCname[0];
        NPCname = NPCname.Substring(1);
        NPCname = NPCname.Insert(0, firstLetter.ToString().ToUpper());

        ChatManager.Instance.publicChat.AddChatEntry(NPCname, mChatText);

        // now setup the panel size to match the text lest
        if (panel != null && chatTA != null)
        {
            // Resizes the bubble to fit wrapped text. With a text area 200 wide and 20 high and
            // text that wraps to 45, delta is 25, so the text area and panel bottoms move down by
            // 25 and the layout bottom becomes its top plus the panel bottom. A smaller calculated
            // height shrinks them the same way.
            int chatWidth = (int)(chatTA.region.right.mAbsolute - chatTA.region.left.mAbsolute);
            int chatHeightMin = (int)(chatTA.region.bottom.mAbsolute - chatTA.region.top.mAbsolute);
            //use the text alogrithm to take into account internal word wrapping
            int chatHeightCalc = (int)chatTA.font.GetHeight(mChatText, chatWidth);

            int padding = 0;

            if (chatHeightCalc != chatHeightMin)
            {
                int delta = chatHeightCalc - chatHeightMin - padding;
                chatTA.region.SetBottom(0, chatTA.region.bottom.mAbsolute + delta);
                panel.region.SetBottom(0, panel.region.bottom.mAbsolute + delta);
                bubbleLayout.region.SetBottom(0, bubbleLayout.region.top.mAbsolute + panel.region.bottom.mAbsolute);
            }

            SoundManager.Instance.PlayMapped("ChatMessage:onMouseClick", SoundManager.VolumeSource.Sounds);
        }
        else
        {
            UnityEngine.Debug.LogError("Cant resize chat message. Check widgets name.");
        }


        // offset
        bubbleLayout.AddScript<USChatPopup>();
        panel.AddScript<USChatPopup>();

        // fade out this widget over time
        if (mFadeDelay != 0.0f)
        {
            // A zero fade delay skips this script, so the bubble gets no fade-out.
            fadeScript = bubbleLayout.AddScript<USFadeOutAndDestroy>();
            fadeScript.delay = mFadeDelay;
            fadeScript.duration = mFadeDuration;
        }

        // now attach it to the model we are chatting with
        if (mFollowObject == true)
        {
            USFollowTransform follow = bubbleLayout.AddScript<USFollowTransform>();
            follow.target = mModelTransform;

            // Medium-sized NPCs get an offset of (0.2, 0.8, 0); every other followed model gets
            // (0, 0.5, 0).
            bool noOffset = false;
            if (mModelTransform.gameObject.GetComponent<NPCController>() != null)
            {
                if (mModelTransform.gameObject.GetComponent<NPCController>().mNPCSize == NPCController.NPCSize.Medium)
                {
                    noOffset = true;
                    follow.offset = new UnityEngine.Vector3(0.2f, 0.8f, 0f);
                }
            }
            if (!noOffset)
            {
                follow.offset = new UnityEngine.Vector3(0.0f, 0.5f, 0.0f);
            }

            // Shifts the bubble sideways on screen by chatLength, which is 210.
            follow.ScreenOffset = new UnityEngine.Vector3(chatLength, 0);
        }
    }

    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);

        // The freshly loaded widget still has the layout's default name. Renaming it straight away
        // stops the next search for that name from returning an older bubble, and lets
        // CreateMessage later find this one by model.
        UIWidget bubbleLayout = UIManager.Instance.root.FindWidget("root uiwidget ChatBubble_Layout");

        // rename the it to prevent dups
        bubbleLayout.name = mUniqueWidgetName;

        // bubbles are now attached to the game layout, not the hud layout.
        bubbleLayout.ChangeParent(ChatManager.Instance.chatBubbleFrame);

        if (mFollowObject == true)
            bubbleLayout.visible = false;

        UIWidget panel = bubbleLayout.FindWidget("Panel ChatBubble");
        UITextArea chatTA = bubbleLayout.FindWidget("Chat Text") as UITextArea;
        chatTA.text = mChatText;

        // now setup the panel size to match the text lest
        if (panel != null && chatTA != null)
        {
            int chatWidth = (int)(chatTA.region.right.mAbsolute - chatTA.region.left.mAbsolute);
            int chatHeightMin = (int)(chatTA.region.bottom.mAbsolute - chatTA.region.top.mAbsolute);
            //use the text alogrithm to take into account internal word wrapping
            int chatHeightCalc = (int)chatTA.font.GetHeight(mChatText, chatWidth);

            int padding = 0;

            if (chatHeightCalc != chatHeightMin)
            {
                int delta = chatHeightCalc - chatHeightMin - padding;
                chatTA.region.SetBottom(0, chatTA.region.bottom.mAbsolute + delta);
                panel.region.SetBottom(0, panel.region.bottom.mAbsolute + delta);
                bubbleLayout.region.SetBottom(0, bubbleLayout.region.top.mAbsolute + panel.region.bottom.mAbsolute);
            }

            SoundManager.Instance.PlayMapped("ChatMessage:onMouseClick", SoundManager.VolumeSource.Sounds);
        }
        else
        {
            UnityEngine.Debug.LogError("Cant resize chat message. Check widgets name.");
        }


        // offset
        bubbleLayout.AddScript<USChatPopup>();
        panel.AddScript<USChatPopup>();

        // fade out this widget over time
        if (mFadeDelay != 0.0f)
        {
            fadeScript = bubbleLayout.AddScript<USFadeOutAndDestroy>();
            fadeScript.delay = mFadeDelay;
            fadeScript.duration = mFadeDuration;
        }

        // now attach it to the model we are chatting with
        if (mFollowObject == true)
        {
            USFollowTransform follow = bubbleLayout.AddScript<USFollowTransform>();
            follow.target = mModelTransform;

            // Player bubbles always use a single offset of (0, 0.65, 0) from the model.
            follow.offset = new UnityEngine.Vector3(0.0f, 0.65f, 0.0f);
        }
    }
}
