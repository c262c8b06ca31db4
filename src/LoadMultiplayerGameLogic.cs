/*
 * Attaches a quest's game logic component and loads its extra prefabs as one queued step. Begin
 * reads the quest JSON and gives up at once if Game_Script_Name or Tier is missing or the script
 * type does not resolve. The optional flag ids are copied onto the quest. The named type is added
 * as a component to a root object for spawned quest items. Each extra asset name is then matched
 * to a template prefab and loaded asynchronously. HandleExtraAssets stores each loaded prefab and
 * ends the step when the loaded count reaches the total.
 */
using System;
using UnityEngine;

/// <summary>
/// Loads and instantiates the Game Logic script for the quest and initializes all its properties
/// </summary>
public class LoadMultiplayerGameLogic : QueueableObject
{
    private MultiplayerQuest mQuest;
    /// <summary>
    /// Total of Extra_Game_Assets entries. End is called once mExtraAssetsLoaded reaches this
    /// value.
    /// </summary>
    private int mNumExtraAssets;
    /// <summary>
    /// Counts loaded assets and also names with no matching template prefab.
    /// </summary>
    private int mExtraAssetsLoaded;

    public LoadMultiplayerGameLogic(MultiplayerQuest quest)
    {
        mQuest = quest;
    }


    public override void Begin()
    {
        var gameScriptNameNode = mQuest.jsonData.FindChild("Game_Script_Name");
        if(gameScriptNameNode == null)
        {
            Debugger.LogError("No Game_Script_Name specified in JSON file for " + mQuest.template.oid);
            End();
            return;
        }

        var tierNode = mQuest.jsonData.FindChild("Tier");
        if(tierNode == null)
        {
            Debugger.LogError("No Tier specified in JSON file for " + mQuest.template.oid);
            End();
            return;
        }

        var startFlagNode = mQuest.jsonData.FindChild("Start_Flag_Id");
        if(startFlagNode != null)
            mQuest.startFlagId = new GSFOID(long.Parse(startFlagNode.AsString()));

        var endFlagNode = mQuest.jsonData.FindChild("End_Flag_Id");
        if(endFlagNode != null)
            mQuest.endFlagId = new GSFOID(long.Parse(endFlagNode.AsString()));

        var failFlagNode = mQuest.jsonData.FindChild("Fail_Flag_Id");
        if(failFlagNode != null)
            mQuest.failFlagId = new GSFOID(long.Parse(failFlagNode.AsString()));

        var introFlagNode = mQuest.jsonData.FindChild("Intro_Flag_Id");
        if(introFlagNode != null)
            mQuest.introFlagId = new GSFOID(long.Parse(introFlagNode.AsString()));

        // Type.GetType resolves the name from the JSON at runtime, so the script class must exist
        // under exactly that name.
        var type = Type.GetType(gameScriptNameNode.AsString());
        if(type == null)
        {
            Debugger.LogError("Game Script called " + gameScriptNameNode.AsString() + " does not exist.");
            End();
            return;
        }

        if(mQuest.spawnedObjectRoot == null)
            mQuest.spawnedObjectRoot = new GameObject("QUEST ITEMS " + mQuest.playerQuestId);

        mQuest.gameLogic = mQuest.spawnedObjectRoot.AddComponent(type) as IMultiplayerGameLogic;
        mQuest.gameLogic.quest = mQuest;

        mQuest.gameLogic.tier = tierNode.AsInt(); //Set the tier for the game script

        var extraAssetsNode = mQuest.jsonData.FindChild("Extra_Game_Assets");
        if (extraAssetsNode != null)
        {
            mNumExtraAssets = extraAssetsNode.children.Count;
            if (mNumExtraAssets == 0)
            {
                End();
            }
            // An empty list reaches End above and skips this loop.
            foreach (TreeNode asset in extraAssetsNode.children)
            {
                bool foundAsset = false;
                foreach (GSFAsset templateAsset in mQuest.template.assetMap["Prefab_Unity3D"])
                {
                    if (templateAsset.resName == asset.AsString())
                    {
                        // The JSON node's tag is passed as the callback parameter and becomes the
                        // questAssets key in HandleExtraAssets.
                        DownloadManager.LoadAsset(templateAsset, HandleExtraAssets, typeof(GameObject), asset.tag);
                        foundAsset = true;
                        break;
                    }
                }
                if(!foundAsset)
                {
                    // An unmatched name still counts toward the total so that End can fire. With 3
                    // names of which 1 is missing, this sets the count to 1 and the two loads
                    // raise it to 3.
                    mExtraAssetsLoaded++;
                    if (mExtraAssetsLoaded == mNumExtraAssets)
                    {
                        End();
                    }
                }
            }
        }
        else
        {
            End();
        }
    }

    void HandleExtraAssets(string path, object go, object param)
    {
        mQuest.questAssets.Add((param as string), go as GameObject);
        mExtraAssetsLoaded++;
        if (mExtraAssetsLoaded == mNumExtraAssets)
        {
            End();
        }
    }
}
