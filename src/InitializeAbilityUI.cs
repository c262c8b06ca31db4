/*
 * Sets up the multiplayer quest HUD: it hides the main HUD, flags multiplayer play, and picks a
 * layout from the active quest's Game_Script_Name. The choice is a case-insensitive match on
 * "rune" or "space", with rune checked first. Once the chosen layout has downloaded and been added
 * to the UI, the matching Initialize method sends the quest title and icon events. It then shows
 * either the timer-style widgets or the boss gauge, depending on the quest tier. Begin calls End
 * right after starting the download, so the queue moves on before the layout arrives.
 */
using UnityEngine;

public class InitializeAbilityUI : QueueableObject
{
    private const string mAbilityCosmoLayout = "UI/Layouts/CosmicCrystals_Layout.txt";
    private const string mAbilityRuneLayout = "UI/Layouts/RuneIMP_Layout.txt";

    private QuestType mQuestType;

    public InitializeAbilityUI(QuestType questType)
    {
        mQuestType = questType;
    }

    public override void Begin()
    {
        // Any other quest type only logs an error, and the HUD and multiplayer flag are left
        // untouched.
        if (mQuestType == QuestType.Multiplayer)
        {
            HUDManager.Instance.ToggleMainHUD(false);
            MiniGameManager.Instance.isMultiPlaying = true;

            QuestBase quest = QuestManager.Instance.GetActiveQuest(mQuestType);

            if (quest == null)
            {
                // The main HUD is shown again because no quest layout will replace it.
                HUDManager.Instance.ToggleMainHUD(true);
                Debug.LogError("AbilityManager::InitGUI: no active quest");
            }
            else if (quest.jsonData.FindChild("Game_Script_Name").AsString().ToLower().Contains("rune"))
            {
                DownloadManager.LoadAsset(mAbilityRuneLayout, delegate(string path, object treenode, object param)
                {
                    UIManager.Instance.SerializeFrom(treenode as TreeNode);
                    InitializeRuneUI();
                }, typeof(TreeNode));
            }
            else if (quest.jsonData.FindChild("Game_Script_Name").AsString().ToLower().Contains("space"))
            {
                // A script name containing neither "rune" nor "space", such as "maze_race", loads
                // no layout and leaves the main HUD hidden.
                DownloadManager.LoadAsset(mAbilityCosmoLayout, delegate(string path, object treenode, object param)
                {
                    UIManager.Instance.SerializeFrom(treenode as TreeNode);
                    InitializeCosmoUI();
                }, typeof(TreeNode));
            }
        }
        else
        {
            Debug.LogError("AbilityManager::InitGUI: unexpected questType");
        }

        End();
    }

    private void InitializeRuneUI()
    {
        // The quest is fetched again because this runs later, from the download callback.
        QuestBase quest = QuestManager.Instance.GetActiveQuest(mQuestType);

        if (quest != null)
        {
            TreeNode data = quest.jsonData.FindChild("Data");
            if (data != null)
            {
                TreeNode taskTitle = data.FindChild("Task_Title");
                if (taskTitle != null)
                {
                    EventReceiver.TriggerEvent("QuestTitle", taskTitle.AsString());
                }

                // Tiers below 3 show the timer and tier 3 and above show the boss health gauge
                // instead. For example, tier 2 hides the gauge and tier 3 hides the timer.
                int tier = data.FindChild("Tier").AsInt();
                // Widget setup is skipped when the rune layout's root is not in the UI tree, but
                // the icon event below still fires.
                UIWidget amazingWorldUIRoot = UIManager.Instance.root.FindWidget("root uiwidget RuneIMP_Layout");

                if (amazingWorldUIRoot != null)
                {
                    UIWidget bossGuageWidget = amazingWorldUIRoot.FindWidget("Boss Health Guage");
                    UIWidget timerWidget = amazingWorldUIRoot.FindWidget("Timer");

                    if(tier < 3)
                    {
                        bossGuageWidget.visible = false;
                        timerWidget.visible = true;
                    }
                    else
                    {
                        bossGuageWidget.visible = true;
                        timerWidget.visible = false;
                    }
                }
            }

            // Sent whenever the quest exists, even when its Data node is missing.
            EventReceiver.TriggerEvent("QuestIcon", quest.icon);
        }
    }

    /// <summary>
    /// Follows the same flow as InitializeRuneUI on the cosmic crystals layout, which also has a
    /// crystal counter that follows the timer's visibility.
    /// </summary>
    private void InitializeCosmoUI()
    {
        QuestBase quest = QuestManager.Instance.GetActiveQuest(mQuestType);

        if (quest != null)
        {
            TreeNode data = quest.jsonData.FindChild("Data");
            if (data != null)
            {
                TreeNode taskTitle = data.FindChild("Task_Title");

                if (taskTitle != null)
                {
                    EventReceiver.TriggerEvent("QuestTitle", taskTitle.AsString());
                }


                int tier = data.FindChild("Tier").AsInt();
                UIWidget amazingWorldUIRoot = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");

                if (amazingWorldUIRoot != null)
                {
                    UIWidget bossGuageWidget = amazingWorldUIRoot.FindWidget("Boss Health Guage");
                    UIWidget crytalsCounterWidget = amazingWorldUIRoot.FindWidget("CrystalCounter");
                    UIWidget timerWidget = amazingWorldUIRoot.FindWidget("Timer");
  
                    // Below tier 3 the counter and timer are shown, and from tier 3 only the boss
                    // gauge is shown.
                    if (tier < 3)
                    {
                        bossGuageWidget.visible = false;
                        crytalsCounterWidget.visible = true;
                        timerWidget.visible = true;
                    }
                    else
                    {
                        bossGuageWidget.visible = true;
                        crytalsCounterWidget.visible = false;
                        timerWidget.visible = false;
                    }
                }
            }

            EventReceiver.TriggerEvent("QuestIcon", quest.icon);
        }
    }
}
