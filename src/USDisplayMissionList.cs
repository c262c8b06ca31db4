/*
 * Keeps a button enabled only while the Missions widget is hidden, rechecking on each update. A
 * click displays the mission list.
 */
using UnityEngine;

public class USDisplayMissionList : UIScript
{
    #region Member Variables
    UIButton mOwner;
    private UIWidget mMissionsList;
    #endregion

    public USDisplayMissionList()
    {
    }

    /// <summary>
    /// OnUpdate relies on both values cached here, so OnInit must run first.
    /// </summary>
    public override void OnInit()
    {
        mOwner = owner as UIButton;
        mMissionsList = UIManager.Instance.root.FindWidget("Missions");
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        mOwner.SetState(UIButton.State.Enabled, !mMissionsList.visible);
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        MissionController.Instance.DisplayMissions();
    }
}
