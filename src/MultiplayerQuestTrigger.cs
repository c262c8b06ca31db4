/*
 * When the object is clicked within range and no blocking menu is open, this requests one quest
 * for each of the three hierarchy strings and downloads the team play layout at the same time.
 * Each quest found gets a load queue for its details and decal. A counter tracks finished
 * hierarchies and a flag marks the layout as ready, and whichever finishes last opens the NPC
 * quest menu, which also re-enables clicking. A failed lookup falls back to listing every quest
 * under that hierarchy and taking the first, or else counts the hierarchy as done.
 */
using System.Collections.Generic;
using UnityEngine;


public class MultiplayerQuestTrigger : MonoBehaviour
{
    private string mLayoutName = "UI/Layouts/TeamPlay_Layout.txt";

    /// <summary>
    /// Blocks new clicks from the start of a load until LoadQuestLayout clears it.
    /// </summary>
    private bool IsLoading = false;

    public string hierarchy1 = string.Empty;
    public string hierarchy2 = string.Empty;
    public string hierarchy3 = string.Empty;

    public Dictionary<BuildingManager.BuildingJsonEntities, string> UIEntities = new Dictionary<BuildingManager.BuildingJsonEntities, string>();

    /// <summary>
    /// -1 turns the distance check off; otherwise the player must be within this many units of the
    /// object.
    /// </summary>
    public int clickDistance = 10;

    private List<MultiplayerQuest> mQuests;
    /// <summary>
    /// The menu opens only when this reaches 3, one per hierarchy field, and the layout flag is
    /// also set.
    /// </summary>
    private int mQuestsLoaded = 0;
    private bool mDoneLoadingLayout = false;

    private void OnMouseUpAsButton()
    {
        if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails) || HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Trading))
        {
            return;
        }

        // A click passes only when no load is running, no UI widget is under the cursor, no
        // loading screen is shown, and clicking is enabled globally.
        if ( !IsLoading && UIManager.Instance.widgetUnderMouse == null  && !AWLoadingScreen.isActive && Mouse.Instance.clickingEnabled)
        {
            if (clickDistance != -1)
            {
                if (PlayerController.Instance == null)
                {
                    return;
                }
                float dist = Vector3.Distance(PlayerController.Instance.position, gameObject.transform.position);

                if (dist > clickDistance)
                {
                    return;
                }
            }

            UIWidget eventLayoutWidget = UIManager.Instance.root.FindWidget(MultiplayerQuestController.layoutName);

            if (eventLayoutWidget != null)
            {
                USTeamPlayRoot team = eventLayoutWidget.GetScript<USTeamPlayRoot>();
                if (team != null)
                {
                    if (team.processingQuest || team.IsAnyMenuVisible())
                    {
                        return;
                    }
                }
            }

            // Clicking is disabled and the state is reset before any request goes out, so a second
            // click cannot start a parallel load and the counters start from zero.
            IsLoading = true;
            Mouse.Instance.clickingEnabled = false;
            mQuests = new List<MultiplayerQuest>();
            mQuestsLoaded = 0;
            mDoneLoadingLayout = false;

            QuestManager.Instance.GetQuestFromParent(null, hierarchy1, GetQuestHandler, ErrorHandler);
            QuestManager.Instance.GetQuestFromParent(null, hierarchy2, GetQuestHandler, ErrorHandler);
            QuestManager.Instance.GetQuestFromParent(null, hierarchy3, GetQuestHandler, ErrorHandler);
            // The layout download runs alongside the three quest requests, and their replies may
            // come back in any order.
            DownloadManager.LoadAsset(mLayoutName, UILoaded, typeof(TreeNode));
        }
    }

    private void GetQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestFromParentSvc.GSFResponse svc = (GSFGetQuestFromParentSvc.GSFResponse)response.Body;
        GetQuestDetails(svc.quest);
    }

    private void GetQuestDetails(GSFQuest gsfQuest)
    {
        MultiplayerQuest quest = new MultiplayerQuest();
        quest.template = gsfQuest;
        mQuests.Add(quest);

        // The queue is named after the quest oid, and its callback counts this hierarchy as done.
        LoadQueue queue = new LoadQueue(gsfQuest.oid.ToString());
        queue.mCallback = HandleQuestDetails;

        LoadQuestDetails loadDetails = new LoadQuestDetails(quest);
        LoadLFGDecal loadLFG = new LoadLFGDecal(quest);

        loadLFG.lastInQueue = true;

        // Details are added before the decal, which is flagged as the queue's last command.
        queue.AddLoadCommand(loadDetails);
        queue.AddLoadCommand(loadLFG);
    }

    private void HandleQuestDetails(LoadQueue queue, bool wasCancelled, object param)
    {
        // Counted whether or not the queue was cancelled. For example, if the layout arrived
        // first, the third queue moves the count from 2 to 3 and opens the menu here.
        mQuestsLoaded++;

        if (mDoneLoadingLayout && mQuestsLoaded == 3)
        {
            LoadQuestLayout();
        }
    }

    private void UILoaded(string path, object treeNode, object param)
    {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        UIWidget eventLayoutWidget = UIManager.Instance.root.FindWidget(MultiplayerQuestController.layoutName);

        if (eventLayoutWidget != null )
        {
            USTeamPlayRoot team = eventLayoutWidget.GetScript<USTeamPlayRoot>();
            
            // The list menu is shown, and its old entries and heading are hidden, before
            // DisplayNPCMenu fills it.
            UIWidget parent = team.npcQuestListMenu;

            parent.visible = true;

            int i = 1;
            // Starts at Game1 and counts up until a name is missing. With Game1 to Game3 present,
            // it hides three entries and stops when Game4 is not found.
            UIWidget child = parent.FindWidget("Game" + i);
            while (child != null)
            {
                child = parent.FindWidget("Game" + i);
                if (child != null)
                {
                    child.visible = false;
                    ++i;
                }
            }

            parent.FindWidget("QuestHeading").visible = false;
        }


        // Set even when the layout widget was not found, so the check below can still finish the
        // load.
        mDoneLoadingLayout = true;

        // Covers the case where all three quests finished before the layout did.
        if (mQuestsLoaded == 3)
        {
            LoadQuestLayout();
        }
    }

    private void LoadQuestLayout()
    {
        // Clears the loading guard and turns global clicking back on before the menu is built.
        IsLoading = false;
        Mouse.Instance.clickingEnabled = true;
        UIWidget eventLayoutWidget = UIManager.Instance.root.FindWidget(MultiplayerQuestController.layoutName);

        if (eventLayoutWidget != null)
        {
            USTeamPlayRoot team = eventLayoutWidget.GetScript<USTeamPlayRoot>();
            team.DisplayNPCMenu(mQuests, UIEntities);
        }
    }

    private void ErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestFromParentSvc.GSFRequest svc = (GSFGetQuestFromParentSvc.GSFRequest) request.Body;

        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        Debugger.LogError("Couldn't get quest from " + svc.parentHierarchy);
        // The failed hierarchy is read back from the request body and retried as a list of all
        // quests under it.
        QuestManager.Instance.GetQuestAllFromParent(null, svc.parentHierarchy, null, HandleLockInfo, LockInfoError);
    }

    private void HandleLockInfo(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestAllFromParentSvc.GSFResponse svc = (GSFGetQuestAllFromParentSvc.GSFResponse)response.Body;
        // An empty list counts the hierarchy as done, the same as a failed request.
        if (svc.quests.Count > 0)
        {
            // Only the first listed quest is used.
            GetQuestDetails(svc.quests[0]);
        }
        else
        {
            LockInfoError(session, null, request, viewContext);
        }
    }

    private void LockInfoError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        // Counts the failed hierarchy as done, as a cancelled details queue is, so the other
        // quests can still open the menu.
        HandleQuestDetails(null, true, null);
    }
}
