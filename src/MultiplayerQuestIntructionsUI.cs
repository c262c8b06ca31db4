/*
 * Loads an intro layout, fills its "Instructions Min" panel with the quest JSON's Task_Title and
 * Task_Instructions, and attaches a fade-out-and-destroy script that waits 4 seconds and then
 * fades for 1 second. LoadUI starts the asset download, and all the work happens in the download
 * callback. A left-click handler registered there cuts the wait to zero and then unregisters
 * itself.
 */
using UnityEngine;
using KeyCode = UnityEngine.KeyCode;

public class MultiplayerQuestIntructionsUI 
{
    private QuestBase mQuestBase;
    private string LAYOUT = "UI/Layouts/CosmicCrystalsIntro_Layout.txt";
    private string ROOT = @"root uiwidget CosmicCrystalsIntro_Layout";

    public MultiplayerQuestIntructionsUI(QuestBase quest)
    {
        mQuestBase = quest;
    }

    /// <summary>
    /// The finalizer also unregisters the click handler, for the case where no left click ever
    /// arrived.
    /// </summary>
    ~MultiplayerQuestIntructionsUI()
    {
        Mouse.Instance.RemoveOnButton(OnMouseButton);
    }

    public void LoadUI()
    {
        DownloadManager.LoadAsset(LAYOUT, LoadLayout, typeof(TreeNode));
    }

    private void LoadLayout(string path, object treenNode, object param)
    {
        UIManager.Instance.SerializeFrom(treenNode as TreeNode);

        UIFrame root = UIManager.Instance.root.FindWidget(ROOT) as UIFrame;
        UIWidget min = root.FindWidget("Instructions Min");

        if (min != null)
        {
            var body = min.FindWidget("Body", true) as UITextArea;
            if (body != null)
            {
                body.text = mQuestBase.jsonData.FindChild("Task_Instructions").AsString();
            }

            var header = min.FindWidget("Header Text", true) as UITextArea;
            if (header != null)
            {
                header.text = mQuestBase.jsonData.FindChild("Task_Title").AsString();
            }

            // The script goes on the root frame, so the whole layout fades, but it is only added
            // when the panel was found.
            var script = root.AddScript<USFadeOutAndDestroy>();
            script.delay = 4f;
            script.duration = 1f;
        }

        // Registered after the layout exists, so a click can find the root; this happens even when
        // the panel was missing.
        Mouse.Instance.AddOnButton(10011, OnMouseButton);
    }

    private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (key == KeyCode.Mouse0)
        {
            UIFrame root = UIManager.Instance.root.FindWidget(ROOT) as UIFrame;
            if (root != null)
            {
                var script = root.GetScript<USFadeOutAndDestroy>();
                if (script != null)
                {
                    // Only the waiting time is dropped, so the 1 second fade still plays, starting
                    // now.
                    script.delay = 0f;
                }
            }

            Mouse.Instance.RemoveOnButton(OnMouseButton);

            // A left click is reported as handled; other buttons return false and leave the
            // handler registered.
            return true;
        }

        return false;
    }
}
