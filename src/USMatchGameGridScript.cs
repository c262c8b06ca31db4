/*
 * Drives a scrolling grid of icons on a UIMGGrid owner. LoadImages stores the icon list and
 * rebuilds the grid items from the grid's template, loading each texture asynchronously. Each
 * update sets the grid's offset from mSpeedRate unless paused, and it rebuilds the items when
 * dimensions change. GetMiddleIcon, ResizeMiddleIcon and CenterIcons track the item nearest the
 * centre, enlarge it and slide all items so it sits in the middle. StartNixEffect and
 * StopNixEffect pause scrolling and drive the per-icon effect script attached during population.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

internal class USMatchGameGridScript : UIScript
{
    #region variables

    private List<MicroGameBehaviour.IconPair> mIconList;

    protected UIMGGrid mGrid;

    private float mSpeedRate;

    public bool IsPaused = false;
		
    private Rect mOriginalMiddleIconRect;

    private UIWidget mCurrentMiddleIcon;

    private UIGridItem mLastMiddleItem;

    private UIGridItem mCurrentMiddleItem;

    /// <summary>
    /// Icon holders of the current grid items, cleared on every rebuild so the effect methods reach
    /// only live icons.
    /// </summary>
    private List<UIPicture> m_IconList = new List<UIPicture>();

	private List<string> mPaths = new List<string>();

    #endregion

    #region properties

	public bool MoveLeft { get; set; }

	public List<string> paths { get { return mPaths; } }

    #endregion

    #region mono function implementations

    public override void OnInit()
    {
        // Without a UIMGGrid owner, the error is logged and initialisation stops before the
        // loading hook and the MoveLeft reset.
        mGrid = owner as UIMGGrid;
        if (mGrid == null)
        {
            Debug.LogError("usmatchGameGrid was not attached to a uimggrid!");
            return;
        }
        
        OnFinishedLoading(null);
		
        MoveLeft = false;
    }

    protected virtual void OnFinishedLoading(System.Object param)
    {
        
    }

    protected virtual void PopulateGrid()
    {
        if (mIconList != null)
        {
            foreach (var icon in mIconList)
            {
                UIGridItem gridItem = mGrid.AddGridItem("grid Item", false) as UIGridItem;
                // Every item is built from the same template, so each holder starts with the same
                // rect; that is why the last one can serve as the unenlarged rect in
                // mOriginalMiddleIconRect.
                gridItem.SerializeFrom(mGrid.gridItemTemplate);
                gridItem.enabled = true;

                UIPicture iconHolder = gridItem.FindWidget("icon Holder", true) as UIPicture;
                iconHolder.AddScript<USMicroNixEffectScript>();
                m_IconList.Add(iconHolder);

                // IconName travels as the callback's user data so IconTextureLoaded can name the
                // texture.
                iconHolder.LoadTexture(icon.Icon, IconTextureLoaded, icon.IconName);
                // Moves each icon 5 units down within its item.
                iconHolder.relativeRect = new Rect(iconHolder.relativeRect.xMin, iconHolder.relativeRect.yMin + 5, iconHolder.relativeRect.width, iconHolder.relativeRect.height);
                mOriginalMiddleIconRect = iconHolder.relativeRect;
            }

            // Marks the grid dirty once after all items are added, not once per item.
            mGrid.SetDirty();
        }
    }

    private void IconTextureLoaded(System.Object name, Texture2D texture2d, string path)
    {
        string textureName = name as string;
        // Non-string user data leaves the texture's name as it was.
        if (textureName != null)
        {
            texture2d.name = textureName;
        }

		mPaths.Add(path);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        if (!IsPaused)
        {
            // Per-frame displacement rather than a position: a rate of 100 with a 0.02 s smoothed
            // frame gives an offset of 2.
            mGrid.GridOffset = mSpeedRate * Time.smoothDeltaTime;
        }
        if (dimensionsChanged)
        {
            RepopulateGrid();
        }
    }

    public void RepopulateGrid()
    {
        // Old items and icon references are dropped before rebuilding, so stale holders are not
        // kept.
        mGrid.DestroyAllWidgets();
        m_IconList.Clear();
        PopulateGrid();
    }

    public void LoadImages(List<MicroGameBehaviour.IconPair> imageList)
    {
        mIconList = imageList;
        RepopulateGrid();
    }

    public void MoveGrid(float rate)
    {
        mSpeedRate = rate;
        // Applies the raw rate as this frame's offset; the next unpaused OnUpdate replaces it with
        // the time-scaled value.
        mGrid.GridOffset = mSpeedRate;

    }

    public override void OnValueChange()
    {
        if (mGrid.children != null)
        {
            // Passes true when moving right and false when moving left to RearrangeChildren.
            if (MoveLeft)
            {
                mGrid.RearrangeChildren(false);
            }
            else
            {
                mGrid.RearrangeChildren(true);
            }
        }
    }
		
    public UIPicture GetMiddleIcon()
    {
        // Caches the middle item so a later CenterIcons can align to it without looking it up
        // again.
        mLastMiddleItem = mGrid.GetMiddleItem() as UIGridItem;
        if (mLastMiddleItem != null)
        {
            UIPicture middleIcon = mLastMiddleItem.FindWidget("icon Holder", true) as UIPicture;
            if (middleIcon != null)
            {
                return middleIcon;
            }
        }
        return null;
    }

    public void ResizeMiddleIcon()
    {
        UIGridItem gridItemMid = mGrid.GetMiddleItem() as UIGridItem;
        if (gridItemMid == null) return;
        UISubPicture newMiddleIcon = gridItemMid.FindWidget("icon Holder", true) as UISubPicture;
        // Acts only when the middle item changes: the previous icon gets its original rect back
        // and the previous item loses its 10-unit enlargement.
        if (mCurrentMiddleIcon != newMiddleIcon)
        {
            if (mCurrentMiddleIcon != null)
            {
                mCurrentMiddleIcon.relativeRect = mOriginalMiddleIconRect;
            }
            if (mCurrentMiddleItem != null)
            {
                mCurrentMiddleItem._gridItemSize -= new Vector2(10, 10);
            }
            mCurrentMiddleItem = gridItemMid;
            mCurrentMiddleIcon = newMiddleIcon;
            // Grows the new icon by 5 on each side, e.g. a 64×64 rect at (0,5) becomes 74×74 at
            // (-5,0), and grows the item by 10 in each dimension.
            mCurrentMiddleIcon.relativeRect = new Rect(mCurrentMiddleIcon.relativeRect.xMin - 5, mCurrentMiddleIcon.relativeRect.yMin - 5, mCurrentMiddleIcon.relativeRect.width + 10, mCurrentMiddleIcon.relativeRect.height + 10);
            gridItemMid._gridItemSize += new Vector2(10, 10);
        }
    }

    public void CenterIcons()
    {
        UIWidget middleWidget = mLastMiddleItem;
        if (middleWidget == null)
        {
            middleWidget = mGrid.GetMiddleItem();
        }

        if (middleWidget == null)
            return;

        var middleWidgetMiddlePoint = middleWidget.region.rect.xMin + middleWidget.region.rect.width / 2;
        var gridMiddlePoint = mGrid.region.rect.x + mGrid.region.rect.width / 2;

        // Example: a grid at x 0 with width 400 has its centre at 200, and an item spanning
        // 170–250 has its centre at 210, so the offset is -10 and every item moves 10 units left.
        var offset = gridMiddlePoint - middleWidgetMiddlePoint;

        // Differences under 5 units are ignored, so near-centred items are left alone.
        if (Math.Abs(offset) < 5)
        {
            return;
        }

        foreach (UIWidget gridChild in mGrid.children)
        {
            if (gridChild is UIGridItem)
            {
                gridChild.relativeRect = new Rect(gridChild.relativeRect.xMin + offset, gridChild.relativeRect.yMin, gridChild.relativeRect.width, gridChild.relativeRect.height);
            }
        }
    }

    public void StartNixEffect()
    {
        // Scrolling stops while the icons blink.
        IsPaused = true;
        foreach(UIPicture picture in m_IconList)
        {
            USMicroNixEffectScript nixEffect = picture.GetScript<USMicroNixEffectScript>();
            if (nixEffect != null)
            {
                nixEffect.Start();
                nixEffect.StartShaking();
            }
        }

    }

    public void StopNixEffect()
    {
        IsPaused = false;
        foreach (UIPicture picture in m_IconList)
        {
            USMicroNixEffectScript nixEffect = picture.GetScript<USMicroNixEffectScript>();
            if (nixEffect != null)
            {
                nixEffect.Stop();
                nixEffect.StopShaking();
            }
        }
    }
    #endregion
}
