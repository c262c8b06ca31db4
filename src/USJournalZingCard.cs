/*
 * Card for one Zing avatar on the journal profile tab. Releasing the left button, with petsTab and
 * zingDO both set, turns the avatar into journal data and shows it on the tab. It also plays a
 * click sound, calls the selection callback with this card and clears the journal's newAvatar.
 * ShowSelectedBorder toggles the normal and selected-border child widgets, and hovering swaps the
 * cursor faces.
 */
using UnityEngine;

class USJournalZingCard : UIScript
{
    /// <summary>
    /// Names of child widgets that ShowSelectedBorder looks up under the owner.
    /// </summary>
    private const string mSelectedBorderName = "ZingCardSelect";
    private const string mNormalCardName = "ZingCard";
    private const string mActiveCardName = "ZingCardSelected";

    public GSFPlayerAvatar zingDO;
    public JournalProfileTab petsTab;

    private OnSelectCardChangeDelegate mOnSelectionChange;
    private object mCallbackParam;

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        base.OnMouseButton(key, pos, isDown);

        if (key == KeyCode.Mouse0 && !isDown)
        {
            if (petsTab != null
                && zingDO != null)
            {
                UpdateZingInoPanel();
                JournalManager.Instance.newAvatar = null;
            }
        }
    }

    public void UpdateName(string newName)
    {
        // Changes the stored name, then reruns the panel refresh, which also plays the sound and
        // calls the selection callback.
        zingDO.name = newName;

        UpdateZingInoPanel();
    }

    public void UpdateZingInoPanel()
    {
        JournalPetsDO ped = JournalPetsDO.Convert(zingDO);

        petsTab.SetCurrentZingInfo(ped);

        SoundManager.Instance.PlayMapped("Arrow:onMouseClick", SoundManager.VolumeSource.Sounds);

        if (mOnSelectionChange != null)
        {
            mOnSelectionChange(this, mCallbackParam);
        }
    }

    public delegate void OnSelectCardChangeDelegate(USJournalZingCard selectedCard, object param);

    public void AssignOnSelectionChangeCallback(OnSelectCardChangeDelegate callback, object param = null)
    {
        mOnSelectionChange = callback;
        mCallbackParam = param;
    }

    public void ShowSelectedBorder(bool show)
    {
        UIWidget activeCard = owner.FindWidget(mActiveCardName);

        // While the active card is visible, the border state is left unchanged.
        if ( activeCard != null && activeCard.visible )
        {
            return;
        }

        UIWidget normalCard = owner.FindWidget(mNormalCardName);

        if (normalCard != null)
        {
            // The normal card and the border are set to opposite visibility, so only one of the
            // two is shown when both exist.
            normalCard.visible = !show;
        }

        UIWidget selectedCard = owner.FindWidget(mSelectedBorderName);

        if (selectedCard != null)
        {
            selectedCard.visible = show;
        }
    }

    public override void OnHover(bool isOverWidget)
    {
        base.OnHover(isOverWidget);

        USAWCursor theCursor = UIManager.Instance.cursor.GetScript<USAWCursor>();

        if (theCursor != null)
        {
            if (isOverWidget)
            {
                theCursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
            }
            else
            {
                theCursor.ResetFaces();
            }
        }
    }

}
