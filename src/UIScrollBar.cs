using UnityEngine;

/// <summary>
/// Scrollbar with its value in 0..1. The thumb is placed either along the background or in the gap
/// between the increase and decrease buttons.
/// </summary>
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
			// Prefixes are only forwarded once all three buttons exist; both arrow buttons get the
			// same " Button" suffix.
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
			float num = Mathf.Clamp(value, 0f, 1f);
			if (this.mScrollAmount != num)
			{
				this.mScrollAmount = num;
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
			float num = value;
			num = Mathf.Clamp(num, 0f, 1f);
			// OnValueChange and the repositioning run only when the clamped value really changes,
			// so clicks past either end do nothing.
			if (num != this.mValue)
			{
				this.mValue = num;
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
			// Falls back to the background track whenever either arrow button is missing, because
			// the button-gap formula needs both.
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
		base.eventHandling = 1u;
	}

	public override void OnLayerChanged()
	{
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
		// Unless orientation was set explicitly, it is guessed once from the background: taller
		// than wide means vertical.
		if (!this.mIsOrientationInitialized && this.mBackGround != null)
		{
			this.mIsVertical = (this.mBackGround.relativeRect.height > this.mBackGround.relativeRect.width);
			this.mIsOrientationInitialized = true;
		}
		return dimensionsChanged;
	}

	protected override void OnInitWithChildren()
	{
		this.mIncreaseButton = (UIButton)base.FindWidget("IncreaseButton", false);
		if (this.mIncreaseButton != null)
		{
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
		this.mBackGround.eventHandling = 3u;
		this.mThumb = (UIButton)this.FindOrCreate<UIButton>("Thumb", false);
		this.mThumb.AddScript<USEventListener>().onMouseMove = new USEventListener.OnMouseMoveDelegate(this.OnThumbMove);
	}

	protected void AdjustThumbPosition()
	{
		if (this.mBackGround == null || this.mThumb == null)
		{
			return;
		}
		Rect relativeRect = this.mThumb.relativeRect;
		Rect relativeRect2 = this.mBackGround.relativeRect;
		if (this.isVertical)
		{
			if (this.isThumbCalculatedFromBackground)
			{
				float y = relativeRect2.y;
				float num = relativeRect2.y + relativeRect2.height - relativeRect.height;
				float num2 = num - y;
				// The thumb moves from the track start to the track end minus its own length. For
				// example a track at y 0 of height 100 with a thumb of height 20 puts value 0.5 at
				// y 40.
				relativeRect.y = y + num2 * this.value;
			}
			else
			{
				// The gap runs from the end of the increase button to the start of the decrease
				// button, less the thumb size.
				float num3 = this.mIncreaseButton.relativeRect.y + this.mIncreaseButton.relativeRect.height;
				float num4 = this.mDecreaseButton.relativeRect.y - relativeRect.height;
				float num5 = num4 - num3;
				relativeRect.y = num3 + num5 * this.value;
			}
		}
		else if (this.isThumbCalculatedFromBackground)
		{
			float x = relativeRect2.x;
			float num6 = relativeRect2.x + relativeRect2.width - relativeRect.width;
			float num7 = num6 - x;
			relativeRect.x = x + num7 * this.value;
		}
		else
		{
			float num8 = this.mIncreaseButton.relativeRect.x + this.mIncreaseButton.relativeRect.width;
			float num9 = this.mDecreaseButton.relativeRect.x - relativeRect.width;
			float num10 = num9 - num8;
			relativeRect.x = num8 + num10 * this.value;
		}
		this.mThumb.relativeRect = relativeRect;
	}

	protected void OnUpClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		// The increase button lowers the value and the decrease button raises it; with a vertical
		// bar that moves the thumb toward the top.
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
		if (!dragging)
		{
			return;
		}
		if (this.mIsVertical)
		{
			if (this.mBackGround.subRegion.calculatedHeight > 0f)
			{
				// The offset from the thumb's centre to the pointer, divided by the track length,
				// is added to the value so the thumb centre follows the pointer.
				float num = pos.y - this.mThumb.region.calculatedTop - this.mThumb.region.calculatedHeight * 0.5f;
				this.value += num / this.mBackGround.subRegion.calculatedHeight;
			}
		}
		else if (this.mBackGround.subRegion.calculatedWidth > 0f)
		{
			float num2 = pos.x - (this.mThumb.region.calculatedLeft + this.mThumb.region.calculatedWidth * 0.5f);
			this.value += num2 / this.mBackGround.subRegion.calculatedWidth;
		}
	}

	/// <summary>
	/// Gives a 0..1 fraction along the track; the value setter clamps clicks outside it.
	/// </summary>
	protected float GetPositionValue(Vector2 pos)
	{
		if (this.isVertical)
		{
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
		// A missing part is logged and then created, so the scrollbar still ends up with a
		// background and a thumb.
		UnityEngine.Debug.LogError("Cannot find " + name + " for UIScrollbar.");
		return this.AddWidget<T>(name);
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Value"))
		{
			// Written straight to the field, which skips the clamp, OnValueChange and the thumb
			// repositioning.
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
		// The default skin is not written, because the constructor already assigns it when
		// loading.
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
