/*
 * Scales a widget and its descendants as a group, mirroring the widget hierarchy in a tree of
 * OwnerWidget nodes. Each node records its widget's original rect, a saved rect, and its top-left
 * as a fraction of the parent's size. The topmost resizable widget under a frame builds the tree
 * at init, while a nested resizable widget finds its own node inside the ancestor's tree, so the
 * two share nodes. Resizing sets scale factors on a node and places every descendant from its
 * parent's scaled original size. On destroy the widgets return to their saved rects.
 */
using System.Collections.Generic;
using UnityEngine;

public class USResizableOwner : UIScript
{
    /// <summary>
    /// Root of this script's node tree; for a nested script it is the shared node taken from an
    /// ancestor's tree.
    /// </summary>
    public OwnerWidget mOwnerWidget;
    /// <summary>
    /// Chooses whether OnDestroy rescales to 1 before resetting, or resets the root to its current
    /// original rect.
    /// </summary>
    public bool resetRects = true;

    

    private void Resize(OwnerWidget ownerWidget, float width, float height)
    {
        ownerWidget.Resize(width, height, true);
    }

    private void Resize(string widgetName, OwnerWidget ownerWidget, float width, float height)
    {
        // Searches depth-first by name. A matching node gets a new original rect that keeps its
        // current top-left with the given width and height, and its current scale is reapplied so
        // children are placed from the new size. A match isn't searched below, but every other
        // branch is, so each matching node without a matching ancestor changes.
        if(ownerWidget.mOwner.name.Equals(widgetName))
        {
            ownerWidget.mOriginalRect = new Rect(ownerWidget.mOwner.relativeRect.xMin, ownerWidget.mOwner.relativeRect.yMin, width, height);
            ownerWidget.Resize(ownerWidget.resize.x, ownerWidget.resize.y, false);
            ownerWidget.mOwner.region.SetDirty();
        }
        else
        {
            for(int i=0; i < ownerWidget.children.Count; i++)
            {
                Resize(widgetName, ownerWidget.children[i], width, height);
            }
        }
    }

    public UIWidget GetParentResizable()
    {
        UIWidget parent = owner.parent;
        // Walks up from the owner's parent and stops at the first UIFrame without checking it, so
        // resizable widgets are grouped only within a frame; returns null when none is found.
        while(parent != null && !(parent is UIFrame))
        {
            if(parent.scripts != null && parent.GetScript<USResizableOwner>() != null)
            {
                return parent;
            }
            parent = parent.parent;
        }

		return null;
    }

    public OwnerWidget GetOwnerWidget(UIWidget wid, OwnerWidget curWidget = null)
    {
        // Depth-first search from the given node, or from this script's root when none is given;
        // returns null when the widget isn't in the tree.
        OwnerWidget ownerWidget = curWidget;
        if(ownerWidget == null) ownerWidget = mOwnerWidget;

        if(ownerWidget.mOwner == wid)
            return ownerWidget;

        for(int i=0; i < ownerWidget.children.Count; i++)
        {
            OwnerWidget retWid = GetOwnerWidget(wid, ownerWidget.children[i]);
            if(retWid != null)
                return retWid;
        }


        return null;
    }

    public OwnerWidget GetOwnerWidget(OwnerWidget curWidget = null)
    {
        OwnerWidget ownerWidget = curWidget;
        // Only the top call looks up the ancestor's tree, since recursive calls always pass a
        // child; it needs a resizable ancestor, which OnInit checks before calling.
        if(ownerWidget == null) ownerWidget = GetParentResizable().GetScript<USResizableOwner>().mOwnerWidget;

        if(ownerWidget.mOwner == this.owner)
            return ownerWidget;

        for(int i=0; i < ownerWidget.children.Count; i++)
        {
            OwnerWidget retWid = GetOwnerWidget(ownerWidget.children[i]);
            if(retWid != null)
                return retWid;
        }


        return null;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // With resetRects, the whole tree is first scaled back to 1 and then set to the saved
        // rects.
        if(resetRects)
        {
            mOwnerWidget.Resize(1f, 1f, true);
            mOwnerWidget.Reset();
        }
        else
        {
            // Otherwise the root's saved rect is replaced by its original rect, so a base size
            // changed through ChangeWidgetRect is what the root returns to; children still use
            // their own saved rects.
            mOwnerWidget.mSavedRect = new Rect(mOwnerWidget.mOriginalRect);
            mOwnerWidget.Reset();
        }
    }

    public override void OnInit()
    {
        // A script that already has a tree only refreshes the recorded fractions and rects from
        // the current layout.
        if(mOwnerWidget != null)
        {
            mOwnerWidget.Init();
        }
        else
        {

            base.OnInit();

            //Is this owner parented to another resizable widget?
            UIWidget parentResizable = GetParentResizable();
            if(parentResizable == null)
            {
                mOwnerWidget = new OwnerWidget(owner, null);
            }
            else
            {
                // A nested script takes its node from the ancestor's tree. For a bitmap font
                // owner, the original rect, position fraction and saved rect are read again from
                // the font's recorded original values.
                mOwnerWidget = GetOwnerWidget(null);
                if(mOwnerWidget.mOwner is UICustomBitmapFont)
                {
                    mOwnerWidget.mOriginalRect = new Rect((mOwnerWidget.mOwner as UICustomBitmapFont).GetOriginalRect());
                    mOwnerWidget.positionPercentage = new Vector2((mOwnerWidget.mOwner as UICustomBitmapFont).GetOriginalPosition().x / mOwnerWidget.mOwner.parent.relativeRect.width, (mOwnerWidget.mOwner as UICustomBitmapFont).GetOriginalPosition().y / mOwnerWidget.mOwner.parent.relativeRect.height);
                    mOwnerWidget.mSavedRect = new Rect(mOwnerWidget.mOriginalRect);
                }
            }
        }
    }

    public void ChangeWidgetSize(string name, float width, float height)
    {
        ChangeWidgetSize(name, mOwnerWidget, width, height);
    }

    private void ChangeWidgetSize(string name, OwnerWidget ownerWidget, float width, float height)
	{
		// Only direct children of the root are compared, and only the first child with the name is
		// resized; that child matches at once, so its descendants' base sizes stay as they were.
		for(int i = 0; i < ownerWidget.children.Count; i++)
		{
			if(name == ownerWidget.children[i].mOwner.name)
			{
				Resize(name, ownerWidget.children[i], width, height);
				break;
			}
		}
	}

	public void ChangeWidgetRect(float width, float height)
	{
		// The root's own name always matches, so only the root's base size changes before its
		// scale is reapplied down the tree.
		Resize(mOwnerWidget.mOwner.name, mOwnerWidget, width, height);
	}

	public void ChangeWidgetSize(float width, float height)
	{
		// Sets the scale factors on the whole tree; passing 1 and 1 restores the original sizes.
		Resize(mOwnerWidget, width, height);
	}

	public Rect? GetOriginalOwnerRect(string widgetName)
	{
		return GetOriginalRect(widgetName, mOwnerWidget);
	}

    public Rect? GetOriginalRect(string widgetName, OwnerWidget ownerWidget = null)
	{
        if ( ownerWidget == null )
            ownerWidget = mOwnerWidget;

		if(ownerWidget != null)
		{
			// Returns the first match in pre-order, or null when there is no tree or no node has
			// that name.
			if(ownerWidget.mOwner.name.Equals(widgetName))
			{
				return ownerWidget.mOriginalRect;
			}
			else
			{
				for ( int i = 0; i < ownerWidget.children.Count; i++ )
				{
					Rect? rect = GetOriginalRect( widgetName, ownerWidget.children[ i ] );
					if ( rect != null )
					{
						return rect;
					}
				}
			}
		}
		return null;
	}

    public class OwnerWidget
    {
        /// <summary>
        /// Top-left as a fraction of the parent's size; xMin 50 in a parent 200 wide gives 0.25.
        /// The owner must have a parent widget.
        /// </summary>
        public Vector2 positionPercentage = Vector2.zero;
        public Vector2 resize = new Vector2(1.0f, 1.0f);
        public Rect mOriginalRect;
        public Rect mSavedRect = new Rect();
        public UIWidget mOwner;
        public OwnerWidget mOwnerWidgetParent;
        public List<OwnerWidget> children = new List<OwnerWidget>();

        public OwnerWidget(UIWidget owner, OwnerWidget parent)
        {
            mOwner = owner;
            mOwnerWidgetParent = parent;
            // A node is built for each child widget recursively, and the same rect is then copied
            // into both the saved and original rects; bitmap fonts use their recorded original
            // rect and position instead of relativeRect.
            if(mOwner is UICustomBitmapFont)
            {
                positionPercentage = new Vector2((mOwner as UICustomBitmapFont).GetOriginalPosition().x / mOwner.parent.relativeRect.width, (mOwner as UICustomBitmapFont).GetOriginalPosition().y / mOwner.parent.relativeRect.height);
            }
            else
            {
                positionPercentage = new Vector2(mOwner.relativeRect.xMin / mOwner.parent.relativeRect.width, mOwner.relativeRect.yMin / mOwner.parent.relativeRect.height);
            }
            mOwner.SetDirty();

            if(mOwner.children != null)
            {
                foreach(UIWidget child in mOwner.children)
                {
                    children.Add(new OwnerWidget(child, this));
                }
            }

            if(mOwner is UICustomBitmapFont)
            {
                mSavedRect = new Rect((mOwner as UICustomBitmapFont).GetOriginalRect());
            }
            else
            {
                mSavedRect = new Rect(mOwner.relativeRect);
            }

            mOriginalRect = new Rect(mSavedRect);
        }

        public static Rect SavedRect = new Rect();

        /// <summary>
        /// Recomputes the fraction and both rects as the constructor does, but reuses the existing
        /// child nodes, so widgets added since construction get no node.
        /// </summary>
        public void Init()
        {
            if(mOwner is UICustomBitmapFont)
            {
                positionPercentage = new Vector2((mOwner as UICustomBitmapFont).GetOriginalPosition().x / mOwner.parent.relativeRect.width, (mOwner as UICustomBitmapFont).GetOriginalPosition().y / mOwner.parent.relativeRect.height);
            }
            else
            {
                positionPercentage = new Vector2(mOwner.relativeRect.xMin / mOwner.parent.relativeRect.width, mOwner.relativeRect.yMin / mOwner.parent.relativeRect.height);
            }
            mOwner.SetDirty();

            if(mOwner.children != null)
            {
                for(int i = 0; i < children.Count; i++)
                {
                    children[i].Init();
                }
            }

            if(mOwner is UICustomBitmapFont)
            {
                mSavedRect = new Rect((mOwner as UICustomBitmapFont).GetOriginalRect());
            }
            else
            {
                mSavedRect = new Rect(mOwner.relativeRect);
            }

            mOriginalRect = new Rect(mSavedRect);
        }

        public void Resize(float rewidth, float reheight, bool parent)
        {
            // The scale is stored before the children are resized, because each child reads its
            // parent's resize when placing itself.
            resize = new Vector2(rewidth, reheight);

            if(mOwner is UICustomBitmapFont)
            {
                UICustomBitmapFont bitmapFont = (mOwner as UICustomBitmapFont);
                
                Vector2 pos = bitmapFont.GetOriginalPosition();
                Vector2 par = Vector2.zero;
                if(mOwnerWidgetParent != null)
                {
                    // A bitmap font inside a tree is moved to its fraction of the parent's scaled
                    // original size and then sized by the scale; a root font keeps its position.
                    pos = new Vector2(mOwnerWidgetParent.mOriginalRect.width * mOwnerWidgetParent.resize.x * positionPercentage.x, mOwnerWidgetParent.mOriginalRect.height * mOwnerWidgetParent.resize.y * positionPercentage.y);
                    par = new Vector2(0.0f, 0.0f);
                    bitmapFont.ChangeRect(pos.x + par.x, pos.y + par.y);
                }
                
                bitmapFont.SetSize(resize.x, resize.y);
            }
            else
            {
                Vector2 pos = Vector2.zero;
                Vector2 par = Vector2.zero;
                if(mOwnerWidgetParent != null)
                {
                    pos = new Vector2(mOwnerWidgetParent.mOriginalRect.width * mOwnerWidgetParent.resize.x * positionPercentage.x, mOwnerWidgetParent.mOriginalRect.height * mOwnerWidgetParent.resize.y * positionPercentage.y);
                    // A child sits at its fraction of the parent's scaled original size; a
                    // fraction of (0.25, 0.5) in a parent originally 100 by 50, scaled by 2, lands
                    // at (50, 50). The centring term is zero when child and parent scales match,
                    // as they do when scaling is passed down.
                    par = new Vector2(mOriginalRect.width * mOwnerWidgetParent.resize.x / 2.0f - mOriginalRect.width * resize.x / 2.0f, mOriginalRect.height * mOwnerWidgetParent.resize.y / 2.0f - mOriginalRect.height * resize.y / 2.0f);
                }
                else
                {
                    pos = new Vector2(mOriginalRect.xMin, mOriginalRect.yMin);
                    // The root grows around its centre: an original rect of (10, 20, 100, 50)
                    // scaled by 2 gives par (-50, -25) and a new rect of (-40, -5, 200, 100).
                    par = new Vector2(mOriginalRect.width / 2.0f - mOriginalRect.width * resize.x / 2.0f, mOriginalRect.height / 2.0f - mOriginalRect.height * resize.y / 2.0f);
                }
                mOwner.relativeRect = new Rect(pos.x + par.x, pos.y + par.y, mOriginalRect.width * rewidth, mOriginalRect.height * reheight);
            }

            mOwner.region.SetDirty();

            
            foreach(OwnerWidget child in children)
            {
                // Children get the same factors, with parent set to false.
                child.Resize(rewidth, reheight, false);
            }
        }

        public Rect GetRect()
        {
            // Computes the scaled rect without applying it; bitmap fonts report their current
            // top-left and size. For other widgets the position uses this node's own scale on the
            // parent's original size.
            if(mOwner is UICustomBitmapFont)
            {
                UICustomBitmapFont bitmapFont = (mOwner as UICustomBitmapFont);

                Vector2 size = bitmapFont.GetSize();
                return new Rect(bitmapFont.relativeRect.xMin, bitmapFont.relativeRect.yMin, size.x, size.y);
            }

            Vector2 pos = Vector2.zero;
            if(mOwnerWidgetParent != null)
            {
                pos = new Vector2(mOwnerWidgetParent.mOriginalRect.width * resize.x * positionPercentage.x, mOwnerWidgetParent.mOriginalRect.height * resize.y * positionPercentage.y);
            }
            return new Rect(pos.x, pos.y, mOriginalRect.width * resize.x, mOriginalRect.height * resize.y);
        }

        public void Reset()
        {
            // Applies each node's saved rect recursively; children are visited only while the
            // widget's own children list is non-null.
            mOwner.relativeRect = new Rect(mSavedRect);
            mOwner.region.SetDirty();

            if(mOwner.children != null)
            {
                for(int i = 0; i < children.Count; i++)
                {
                    children[i].Reset();
                }
            }
        }
    }
}
