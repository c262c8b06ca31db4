/*
 * Script for one entry in the resolution drop-down, identified by its serialized index into
 * ResolutionManager's list. A click selects the resolution, closes the drop-down and applies the
 * size to the screen. Outside the editor it also stores the size in the game options. Every entry
 * listens for the "ChangeResolution" notification and repaints itself highlighted when its index
 * is the current one and normal otherwise.
 */
using System;
using UnityEngine;

public class USSelectResolution : UIScript
{
    public override void OnInit()
    {
        NotificationService<bool>.AddListener("ChangeResolution", ChangeResolution);
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // The index defaults to -1, so an entry without a serialized "Index" ignores clicks.
        if (mIndex < 0 || mIndex >= ResolutionManager.Instance.resolutions.Count)
            return;

        ResolutionManager.Instance.currentResolution = mIndex;

        EventReceiver.TriggerEvent("Set Resolution", ResolutionManager.Instance.resolutions[mIndex]);

        UIWidget closed = UIManager.Instance.root.FindWidget("ResolutionClosed");
        closed.visible = true;

        UIWidget open = UIManager.Instance.root.FindWidget("ResolutionOpen");
        open.visible = false;

        // This broadcast makes every entry, including this one, run ChangeResolution and refresh
        // its face.
        NotificationService<bool>.Notify("ChangeResolution", true);

        string strResolution = ResolutionManager.Instance.resolutions[mIndex];
        // Entries are "WIDTHxHEIGHT" strings. "1280x720" splits at the first 'x' into "1280" and
        // "720". Full-screen mode keeps its current setting.
        string strWidth = strResolution.Substring(0, strResolution.IndexOf('x'));
        string strHeight = strResolution.Substring(strResolution.IndexOf('x') + 1);
        Screen.SetResolution(int.Parse(strWidth), int.Parse(strHeight), ResolutionManager.Instance.isFullScreen); 
        OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;

        try
        {
            // In the editor the stored resolution is left unchanged; only the live screen size
            // changes.
            if (!Application.isEditor)
            {
                game.resWidth = int.Parse(strWidth);
                game.resHeight = int.Parse(strHeight);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("USSettingsManager.cs: ToggleFullScreen: Not read. " + e.Message);
        }
    }

    public void ChangeResolution(bool changed)
    {
        // This assumes the owner is a UISubPicture. OnHover checks that, but this method does not.
        UISubPicture subp = (UISubPicture)owner;

        if (mIndex == ResolutionManager.Instance.currentResolution)
        {
            subp.SetFace(mHighlightFace, true);
        }
        else
        {
            subp.SetFace(mNormalFace, true);
        }
    }

    public override void OnDestroy()
    {
        // The listener is removed here so the static notification does not call a destroyed entry.
        NotificationService<bool>.RemoveListener("ChangeResolution", ChangeResolution);
    }

    public override void OnHover(bool isOverWidget)
    {
        if (owner is UISubPicture && mNormalFace != null && mHighlightFace != null && mIndex >= 0 && mIndex < ResolutionManager.Instance.resolutions.Count)
        {
            UISubPicture subp = (UISubPicture)owner;

            // The current selection stays highlighted even after the pointer leaves it.
            if (isOverWidget || mIndex == ResolutionManager.Instance.currentResolution)
            {
                subp.SetFace(mHighlightFace, true);
            }
            else
            {
                subp.SetFace(mNormalFace, true);
            }
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Index"))
        {
            mIndex = node.AsInt();
        }
        else if (node.TagIs("NormalFace"))
        {
            mNormalFace = node.AsString();
        }
        else if (node.TagIs("HighlightFace"))
        {
            mHighlightFace = node.AsString();
        }

    }

    public int mIndex = -1;
    public string mNormalFace = null;
    public string mHighlightFace = null;
}
