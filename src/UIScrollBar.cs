/*
 * A scroll bar whose value is a fraction from 0 to 1. OnInitWithChildren finds the IncreaseButton,
 * DecreaseButton, Background and Thumb children, creating the last two if absent. It hooks their
 * clicks and drags to handlers that change value. The value setter clamps, notifies OnValueChange
 * and calls SetDirty, which slides the thumb along its track. Orientation comes from the
 * isVertical setter or, failing that, from the background's shape on the first OnUpdate.
 */
using UnityEngine;

public class UIScrollBar : UIWidget
{
	protected const string increaseButtonName = "IncreaseButton";

	protected const string decreaseButtonName = "DecreaseButton";

	protected const string thumbButtonName = "Thumb";

	protected const string backgroundName = "Background";

	public UIButton mIncreaseButton;

	public UIButton mDecreaseButton;

	public UIButton mThumb;

	public UISubPicture mBackGround;

	protected float mValue;

	protected string mPrefix;

	protected UISkin mSkin;

	protected float mScrollAmount = 0.1f;

	protected bool mIsVertical = true;

	protected bool mIsOrientationInitialized;

	protected bool mIsThumbCalculatedFromBackground;

	protected static readonly string[] suffix = new string[]
	{
		" Button",
		" Thumb",
		" Background",
		" Arrow"
	};

	public string prefix
	{
		get
		{
			return this.mPrefix;
		}
		set
		{
			this.mPrefix = value;
			// Children are renamed only when all three exist, so a prefix set before
			// OnInitWithChildren is stored but not passed on until it is set again. Both step
			// buttons share the " Button" suffix.
			if (this.mPrefix != null && this.mIncreaseButton != null && this.mDecreaseButton != null && this.mThumb != null)
			{
				this.mIncreaseButton.prefix = this.mPrefix + UIScrollBar.suffix[0];
				this.mDecreaseButton.prefix = this.mPrefix + UIScrollBar.suffix[0];
				this.mThumb.prefix = this.mPrefix + UIScrollBar.suffix[1];
			}
		}
	}

	public UISkin skin
	{
		get
		{
			return this.mSkin;
		}
		set
		{
			this.mSkin = value;
		}
	}

	public float scrollAmount
	{
		get
		{
			return this.mScrollAmount;
		}
		set
		{
			// Clamped to 0..1. At 0.1 the step buttons need ten clicks to cross the whole range.
			float clamped = Mathf.Clamp(value, 0f, 1f);
			if (this.mScrollAmount != clamped)
			{
				this.mScrollAmount = clamped;
				this.SetDirty();
			}
		}
	}

	public float value
	{
		get
		{
			return this.mValue;
		}
		set
		{
			// Clamped to 0..1, e.g. 0.95 + 0.1 gives 1. An unchanged result skips OnValueChange
			// and SetDirty.
			float clamped = Mathf.Clamp(value, 0f, 1f);
			if (clamped != this.mValue)
			{
				this.mValue = clamped;
				this.OnValueChange();
				this.SetDirty();
			}
		}
	}

	public bool isVertical
	{
		get
		{
			return this.mIsVertical;
		}
		set
		{
			this.mIsVertical = value;
			this.mIsOrientationInitialized = true;
		}
	}

	public bool isThumbCalculatedFromBackground
	{
		get
		{
			// Forced true when either step button is missing, which keeps AdjustThumbPosition off
			// the branch that reads both buttons.
			return (this.mIncreaseButton == null || this.mDecreaseButton == null) | this.mIsThumbCalculatedFromBackground;
		}
		set
		{
			this.mIsThumbCalculatedFromBackground = value;
		}
	}

	public bool buttonsVisible
	{
		get
		{
			if (this.mIncreaseButton == null || this.mDecreaseButton == null)
			{
				UnityEngine.Debug.LogError("Found null button in UIScrollbar buttonsVisible");
				return false;
			}
			return this.mIncreaseButton.visible && this.mDecreaseButton.visible;
		}
		set
		{
			if (this.mIncreaseButton == null || this.mDecreaseButton == null)
			{
				UnityEngine.Debug.LogError("Found null button in UIScrollbar buttonsVisible");
				return;
			}
			this.mIncreaseButton.visible = value;
			this.mDecreaseButton.visible = value;
		}
	}

	public UIScrollBar()
	{
		this.mSkin = UIManager.Instance.defaultSkin;
	}

	protected override void OnInit()
	{
		base.OnInit();
		// Children mode sends hits to the parts, not to the bar itself.
		base.eventHandling = (uint)EventHandling.Children;
	}

	public override void OnLayerChanged()
	{
		// The parts follow the bar's layer only once all four have been found.
		if (this.mIncreaseButton != null && this.mDecreaseButton != null && this.mBackGround != null && this.mThumb != null)
		{
			this.mIncreaseButton.SetLayer(base.layer, false);
			this.mDecreaseButton.SetLayer(base.layer, false);
			this.mBackGround.SetLayer(base.layer, false);
			this.mThumb.SetLayer(base.layer, false);
		}
	}

	public override void SetDirty()
	{
		// The thumb is repositioned before the parts are dirtied, so they redraw at the new value.
		if (this.mBackGround != null && this.mThumb != null)
		{
			this.AdjustThumbPosition();
		}
		if (this.mIncreaseButton != null)
		{
			this.mIncreaseButton.SetDirty();
		}
		if (this.mDecreaseButton != null)
		{
			this.mDecreaseButton.SetDirty();
		}
		if (this.mBackGround != null)
		{
			this.mBackGround.SetDirty();
		}
		if (this.mThumb != null)
		{
			this.mThumb.SetDirty();
		}
	}

	public override bool OnUpdate(bool dimensionsChanged)
	{
		// Inferred once, and only if isVertical was never set. A background taller than it is
		// wide, such as 20 × 200, makes the bar vertical.
		if (!this.mIsOrientationInitialized && this.mBackGround != null)
		{
			this.mIsVertical = (this.mBackGround.relativeRect.height > this.mBackGround.relativeRect.width);
			this.mIsOrientationInitialized = true;
		}
		return dimensionsChanged;
	}

	protected override void OnInitWithChildren()
	{
		// Looked up among direct children only. A child of that name that is not a UIButton makes
		// the cast throw.
		this.mIncreaseButton = (UIButton)base.FindWidget("IncreaseButton", false);
		if (this.mIncreaseButton != null)
		{
			// IncreaseButton runs OnUpClick, which subtracts scrollAmount; DecreaseButton runs
			// OnDownClick, which adds it.
			this.mIncreaseButton.AddScript<USEventListener>().onMouseClick = new USEventListener.OnMouseClickDelegate(this.OnUpClick);
		}
		this.mDecreaseButton = (UIButton)base.FindWidget("DecreaseButton", false);
		if (this.mDecreaseButton != null)
		{
			this.mDecreaseButton.AddScript<USEventListener>().onMouseClick = new USEventListener.OnMouseClickDelegate(this.OnDownClick);
		}
		this.AddBackgroundAndThumb();
	}

	public void AddBackgroundAndThumb()
	{
		this.mBackGround = (UISubPicture)this.FindOrCreate<UISubPicture>("Background", false);
		this.mBackGround.AddScript<USEventListener>().onMouseClick = new USEventListener.OnMouseClickDelegate(this.OnScrollbarClick);
		// All mode makes clicks on the background land on it and jump the value to that spot.
		this.mBackGround.eventHandling = (uint)EventHandling.All;
		this.mThumb = (UIButton)this.FindOrCreate<UIButton>("Thumb", false);
		this.mThumb.AddScript<USEventListener>().onMouseMove = new USEventListener.OnMouseMoveDelegate(this.OnThumbMove);
	}

	protected void AdjustThumbPosition()
	{
		if (this.mBackGround == null || this.mThumb == null)
		{
			return;
		}
		Rect thumbRect = this.mThumb.relativeRect;
		Rect backgroundRect = this.mBackGround.relativeRect;
		// The thumb slides over a track whose length is the available span minus the thumb's own
		// size. It starts at the background's near edge or, with buttons, just past
		// IncreaseButton. Vertically, with background y 20, height 200, a 20-tall thumb and value
		// 0.5: travel is 180, so thumb y is 20 + 90 = 110.
		if (this.isVertical)
		{
			if (this.isThumbCalculatedFromBackground)
			{
				float y = backgroundRect.y;
				float trackEnd = backgroundRect.y + backgroundRect.height - thumbRect.height;
				float travel = trackEnd - y;
				thumbRect.y = y + travel * this.value;
			}
			else
			{
				float trackStart = this.mIncreaseButton.relativeRect.y + this.mIncreaseButton.relativeRect.height;
				float trackEnd = this.mDecreaseButton.relativeRect.y - thumbRect.height;
				float travel = trackEnd - trackStart;
				thumbRect.y = trackStart + travel * this.value;
			}
		}
		else if (this.isThumbCalculatedFromBackground)
		{
			float x = backgroundRect.x;
			float trackEnd = backgroundRect.x + backgroundRect.width - thumbRect.width;
			float travel = trackEnd - x;
			thumbRect.x = x + travel * this.value;
		}
		else
		{
			float trackStart = this.mIncreaseButton.relativeRect.x + this.mIncreaseButton.relativeRect.width;
			float trackEnd = this.mDecreaseButton.relativeRect.x - thumbRect.width;
			float travel = trackEnd - trackStart;
			thumbRect.x = trackStart + travel * this.value;
		}
		this.mThumb.relativeRect = thumbRect;
	}

	protected void OnUpClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		this.value -= this.scrollAmount;
	}

	protected void OnDownClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		this.value += this.scrollAmount;
	}

	protected void OnScrollbarClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		this.value = this.GetPositionValue(pos);
	}

	protected void OnThumbMove(UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		// Only drags move the value, by the distance from the thumb's centre to the cursor as a
		// fraction of the background's length. With centre 150, cursor 160 and a 200-tall
		// background, 0.05 is added.
		if (!dragging)
		{
			return;
		}
		if (this.mIsVertical)
		{
			// A zero-length background is skipped, which avoids dividing by zero.
			if (this.mBackGround.subRegion.calculatedHeight > 0f)
			{
				float offset = pos.y - this.mThumb.region.calculatedTop - this.mThumb.region.calculatedHeight * 0.5f;
				this.value += offset / this.mBackGround.subRegion.calculatedHeight;
			}
		}
		else if (this.mBackGround.subRegion.calculatedWidth > 0f)
		{
			float offset = pos.x - (this.mThumb.region.calculatedLeft + this.mThumb.region.calculatedWidth * 0.5f);
			this.value += offset / this.mBackGround.subRegion.calculatedWidth;
		}
	}

	protected float GetPositionValue(Vector2 pos)
	{
		if (this.isVertical)
		{
			// Gives the click position as a fraction of the background's length: top 100, height
			// 200 and y 150 give 0.25. The value setter clamps clicks past either end.
			return (pos.y - this.mBackGround.subRegion.calculatedTop) / this.mBackGround.subRegion.calculatedHeight;
		}
		return (pos.x - this.mBackGround.subRegion.calculatedLeft) / this.mBackGround.subRegion.calculatedWidth;
	}

	protected object FindOrCreate<T>(string name, bool recursive)
	{
		object obj = base.FindWidget(name, recursive);
		if (obj != null)
		{
			return obj;
		}
		// A missing part is logged and replaced by a newly added child of that name.
		UnityEngine.Debug.LogError("Cannot find " + name + " for UIScrollbar.");
		return this.AddWidget<T>(name);
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Value"))
		{
			// Written straight to the field, so no clamp, OnValueChange or thumb move happens
			// here.
			this.mValue = node.AsFloat();
			return true;
		}
		if (node.TagIs("Scroll Amount"))
		{
			this.scrollAmount = node.AsFloat();
			return true;
		}
		if (node.TagIs("Skin"))
		{
			this.skin = UIManager.Instance.GetSkin(node.AsString(), true);
			return true;
		}
		if (node.TagIs("Prefix"))
		{
			this.prefix = node.AsString();
			return true;
		}
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		// The default skin is left out, since the constructor restores it.
		if (this.skin != null && this.skin != UIManager.Instance.defaultSkin)
		{
			node.AddChild("Skin", this.skin.name);
		}
		if (this.prefix != null)
		{
			node.AddChild("Prefix", this.prefix);
		}
		node.AddChild("Scroll Amount", this.scrollAmount);
	}
}
