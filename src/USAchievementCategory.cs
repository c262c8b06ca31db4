/*
 * Drives one category entry in the achievements grid. OnInit finds the label, icon and button
 * under its widget and wires the button's clicks. The first click on an entry makes the grid
 * select it and asks the achievements manager to filter by that category; later clicks are
 * ignored. Setting CategoryName refreshes the label and icon.
 */
using UnityEngine;

public class USAchievementCategory : UIScript
{
    UISubPicture categoryPic;

    protected UIBitmapFont widgetCategoryName;
    private UIButton widgetCategoryButton;

    public USPopulateAchievementsGrid mGridScript;

    private bool mSelected;

    private string mCategoryName;

    internal string CategoryName
    {
        set
        {
            mCategoryName = value;
            SetData();
        }
        get { return mCategoryName; }
    }

    public bool IsNotExpanded = true;

    public override void OnInit()
    {
        // The grid script is taken from the parent widget, so this entry must sit directly under
        // the widget carrying USPopulateAchievementsGrid.
        mGridScript = owner.parent.GetScript<USPopulateAchievementsGrid>();

        widgetCategoryName = owner.FindWidget("Cat Name", true) as UIBitmapFont;
        if (widgetCategoryName != null)
        {
            widgetCategoryName.visible = true;
        }

        categoryPic = owner.FindWidget("Cat Icon") as UISubPicture;
        if (categoryPic != null)
        {
            categoryPic.visible = true;
        }

        widgetCategoryButton = owner.FindWidget("BtnCat", true) as UIButton;

        if (widgetCategoryButton != null)
        {
            widgetCategoryButton.visible = true;
            widgetCategoryButton.AddScript<USEventListener>().onMouseClick = OnMouseClick;
            widgetCategoryButton.GetScript<USEventListener>().onMouseButton = OnMouseButton;
        }

        owner.visible = true;

        if (!IsNotExpanded)
        {
            SetData();
            owner.visible = true;
        }
    }

    /// <summary>
    /// Shows the pressed state while the mouse button is held down.
    /// </summary>
    void OnMouseButton(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
    {
        if (isDown)
        {
            (widget as UIButton).SetState(UIButton.State.Pressed, false);
        }
    }

    /// <summary>
    /// mSelected only ever becomes true here, so every click after the first does nothing.
    /// </summary>
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (mSelected)
        {
            return;
        }

        mGridScript.Select(this);
        AchievementsNotificationManager.Instance.SelectAchievementsCategory(mCategoryName);
        mSelected = !mSelected;
    }

    void OnMouseClick(UIWidget widget, KeyCode key, Vector2 pos)
    {
        OnMouseClick(key, pos);
    }

    /// <summary>
    /// An empty name becomes "defaultName". The icon face is "Icon Achievement" plus the name, for
    /// example "Icon AchievementCombat" for "Combat".
    /// </summary>
    public virtual void SetData()
    {
        if (string.IsNullOrEmpty(mCategoryName))
        {
            mCategoryName = "defaultName";
        }
        
        if (widgetCategoryName != null)
        {
            widgetCategoryName.SetChars(mCategoryName);
        }

        categoryPic.SetFace("Icon Achievement" + mCategoryName, true);
    }
}
