/*
 * Builds a quest's spawn item sets from its JSON. Begin needs mQuest.jsonData: it reads a timer
 * rule into gameLengthInMs and resets mQuest.spawnPoints. For each "Item" node it resolves the
 * set's asset, applies the optional amounts, sync flag and microgame settings, and stores the set
 * under the node's gsfoid. It then starts the set's load. SpawnSetLoaded counts the finished loads
 * and ends the command once every item has reported back.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadSpawnItems : QueueableObject
{
    private QuestBase mQuest;
    /// <summary>
    /// This is the number of Item nodes, set before any load starts.
    /// </summary>
    private int mNumberToLoad;
    /// <summary>
    /// This counts load callbacks. The command ends when it equals mNumberToLoad.
    /// </summary>
    private int mNumLoaded;

    public LoadSpawnItems(QuestBase quest)
    {
        this.mQuest = quest;
    }

    private static Dictionary<string, int> nr;

    public override void Begin()
    {
        // Fails at once, so the queue is cancelled instead of waiting on this command.
        if (mQuest.jsonData == null)
        {
            Debugger.LogError("Load Spawn Items: JSON was null for quest " + mQuest.playerQuestId);
            Failed();
            return;
        }

        // The timer is read before the items are parsed because ConstructSpawnSequence below uses
        // gameLengthInMs.
        if (mQuest.template.ruleProperty != null)
        {
            GSFRuleProperty timerRule = RulePropertyParser.FindRuleProperty(mQuest.template.ruleProperty, "Rule", "Item.Collectable.StartFlag@Evaluate:CreateTime.Time.Second");
            if (timerRule != null)
            {
                // Count is in seconds. Example: "90" gives 90 * 1000 = 90000 ms. int.Parse throws
                // on a value that is not a number.
                mQuest.gameLengthInMs = int.Parse(timerRule.properties["Count"]) * 1000;
            }
            else
            {
                Debug.LogWarning("Cannnot find the rule requested for initializing the timer. The timer must be initilized by other means");
            }
        }

        // A fresh dictionary replaces any sets from an earlier run.
        mQuest.spawnPoints = new Dictionary<GSFOID, SpawnItemSet>();

        List<TreeNode> spawns = mQuest.jsonData.FindChildGroup("Item");

        // An empty item list ends the command normally, not through Failed.
        if (spawns.Count == 0)
        {
            Debugger.LogError("Load Spawn Items: No spawn items found in JSON file!");
            End();
            return;
        }

        // The total is fixed before the loop, so a callback that arrives early compares against
        // the full count.
        mNumberToLoad = spawns.Count;
        mNumLoaded = 0;

        foreach (TreeNode node in spawns)
        {
            bool synced = false;
            string setName = node.FindChild("Set").AsString();
            TreeNode randomPicker = node.FindChild("RandomPickerCount");
            // A missing RandomPickerCount gives 0.
            int numberToPick = randomPicker != null ? randomPicker.AsInt() : 0;

            // The set name is tried as written first, then with ".unity3d" appended.
            GSFAsset setAsset = CMSAssetHelper.GetAssetFromAssetMap(mQuest.template.assetMap, setName);
            if (setAsset == null)
            {
                //attempt to load setname with ending .unity3d
                setAsset = CMSAssetHelper.GetAssetFromAssetMap(mQuest.template.assetMap, setName + ".unity3d");
            }
            if (setAsset == null)
            {
                Debug.LogError("Failed to find spawnset " + setName + ".unity3d" + " in the assetmap");
            }

            SpawnItemSet newSpawn = null;

            // The set is built and loaded even when setAsset stayed null.
            newSpawn = new SpawnItemSet(setAsset, setName, numberToPick);

            if (node.GetChild("Allow_Respawn") != null)
            {
                newSpawn.allowRespawn = node.GetChild("Allow_Respawn").AsBool();
            }

            if (node.GetChild("Item_Min_Amount") != null)
            {
                newSpawn.minSpawnAmount = node.GetChild("Item_Min_Amount").AsInt();
            }

            // Item_Spawn_Amount takes precedence. Item_Spawn_Sequence is read only when the amount
            // is absent.
            if (node.GetChild("Item_Spawn_Amount") != null)
            {
                newSpawn.spawnAmount = node.GetChild("Item_Spawn_Amount").AsInt();
            }
            else if (node.GetChild("Item_Spawn_Sequence") != null)
            {
                newSpawn.ConstructSpawnSequence(node.GetChild("Item_Spawn_Sequence").AsString(), mQuest.gameLengthInMs);
            }

            if (node.GetChild("Sync") != null)
            {
                synced = node.GetChild("Sync").AsBool();
            }

            if (node.GetChild("Microgame") != null)
            {
                MicrogameType type;

                MicrogameConfiguration config = null;

                // The match ignores case: "SequenceMatcher" and "sequencematcher" pick the same
                // type. Each known name builds its configuration from the Microgame_Configuration
                // child.
                switch (node.GetChild("Microgame").AsString().ToLower())
                {
                    case "sequencematcher":
                        type = MicrogameType.SequenceMatcher;
                        config = new SequenceMatchGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "matcher":
                        type = MicrogameType.Matcher;
                        config = new MatchGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "gesture":
                        type = MicrogameType.Gesture;
                        config = new GestureGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "sequenceswap":
                        type = MicrogameType.SequenceSwap;
                        config = new SequenceSwapGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "sequencesimon":
                        type = MicrogameType.SequenceSimon;
                        config = new SequenceSimonGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "barmatch":
                        type = MicrogameType.BarMatch;
                        config = new BarMatchGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "memotest":
                        type = MicrogameType.Memotest;
                        config = new MemoGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "connectthedots":
                        type = MicrogameType.ConnectTheDots;
                        config = new MgConnectTheDotsConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "puzzlegame":
                        type = MicrogameType.PuzzleGame;
                        config = new PuzzleGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
                    case "neighborswap":
                        type = MicrogameType.NeighborSwap;
                        config = new NeighborSwapGameConfiguration();
                        config.Serialize(node.GetChild("Microgame_Configuration"));
                        break;
					case "itemdelivery":
						type = MicrogameType.ItemDelivery;
						config = new ItemDeliveryGameConfiguration();
						config.Serialize(node.GetChild("Microgame_Configuration"));
						break;
                    default:
                        // An unknown name leaves config null. The type is then not stored on the
                        // set, and a warning dialog is shown.
                        type = MicrogameType.ToBeCreated;
                        Debugger.LogError("Microgame not found");
                        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "For internal use", "Microgame is not yet created.");
                        break;
                }

                if (config != null)
                {
                    newSpawn.microgameType = type;
                    newSpawn.microgameConfig = config;
                }
            }

            newSpawn.synced = synced;

            // gsfoid must be a decimal long, or Convert.ToInt64 throws. A gsfoid that repeats an
            // earlier item makes Dictionary.Add throw.
            GSFOID itemUid = new GSFOID(System.Convert.ToInt64(node.GetChild("gsfoid").AsString()));

            mQuest.spawnPoints.Add(itemUid, newSpawn);
            // The set is added to spawnPoints before its load starts, so it is present when its
            // callback runs.
            newSpawn.Load(SpawnSetLoaded, itemUid, mQuest.playerQuestId);
        }
    }

   

    private void SpawnSetLoaded(SpawnItemSet set, object param)
    {
        mNumLoaded++;

        if (mNumLoaded == mNumberToLoad)
        {
            End();
        }
    }
}
