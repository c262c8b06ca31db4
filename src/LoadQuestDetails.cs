/*
 * Fills in a quest's JSON data and then its icon, one after the other, taking the first asset
 * listed under the "Treenode" and "Images" keys of the quest template's asset map. Download errors
 * are logged and the chain still moves on. A missing key ends the command at that step.
 */
using UnityEngine;

public class LoadQuestDetails : QueueableObject
{
    private QuestBase mQuest;

    public LoadQuestDetails(QuestBase quest)
    {
        this.mQuest = quest;
    }

    public override void Begin()
    {
        // Without a Treenode entry jsonData is left untouched and the icon is not loaded.
        if (mQuest.template.assetMap.ContainsKey("Treenode"))
        {
            DownloadManager.LoadAsset(mQuest.template.assetMap["Treenode"][0], HandleJson, typeof(TreeNode), null, true, false, HandleJsonError);
        }
        else
        {
            Debugger.LogError("Quest JSON missing!");
            End();
        }
    }

    private void HandleJson(string path, object treenode, object param)
    {
        // The as cast leaves jsonData null if the result is not a TreeNode. LoadSpawnItems fails
        // on a null jsonData.
        mQuest.jsonData = treenode as TreeNode;

        LoadIcon();
    }

    private void HandleJsonError(string path, object treenode, object param)
    {
        // An empty TreeNode is stored, so steps that run later see a non-null jsonData.
        mQuest.jsonData = new TreeNode();
        Debugger.LogError("Error while downloading Quest JSON!");
        LoadIcon();
    }

    private void LoadIcon()
    {
        if (mQuest.template.assetMap.ContainsKey("Images"))
        {
            DownloadManager.LoadAsset(mQuest.template.assetMap["Images"][0], HandleIcon, typeof(Texture2D), null, true, false, HandleIconError);
        }
        else
        {
            Debugger.LogError("Quest icon missing!");
            End();
        }
    }

    private void HandleIcon(string path, object texture, object param)
    {
        mQuest.icon = texture as Texture2D;
        End();
    }

    private void HandleIconError(string path, object treenode, object param)
    {
        Debugger.LogError("Error while downloading Quest icon!");
        End();
    }
}
