using UnityEngine;

/// <summary>
/// Horizontal scroll bar that builds its own parts: an arrow button at each end, the track
/// between them and a thumb on the track. value runs from 0 (left) to 1 (right).
/// </summary>

public class UIHorizontalScrollBar : UIWidget
{
	protected static readonly string[] suffix = { " Button", " Thumb", " Background" };

	protected UIImageButton mIncreaseButton;
	protected UIImageButton mDecreaseButton;
	protected UISubPicture mBackGround;
	protected UIImageButton mThumb;

	protected float mValue = 0f;
	protected float mScrollAmount = 0.1f;
	protected string mPrefix;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);

			if (v != mValue)
			{
				mValue = v;
				OnValueChange();
				AdjustThumbPosition();
				SetDirty();
			}
		}
	}

	public float scrollAmount
	{
		get { return mScrollAmount; }
		set { mScrollAmount = Mathf.Clamp(value, 0f, 1f); }
	}

	/// <summary>
	/// Prefix of the faces of the parts, e.g. "Scrollbar" gives "Scrollbar Button: Enabled".
	/// </summary>

	public string prefix
	{
		get { return mPrefix; }
		set
		{
			mPrefix = value;

			if (mPrefix != null)
			{
				mIncreaseButton.prefix = mPrefix + suffix[0];
				mDecreaseButton.prefix = mPrefix + suffix[0];
				mThumb.prefix = mPrefix + suffix[1];
				mBackGround.SetFace(mPrefix + suffix[2], true);
			}
		}
	}

	protected override void OnInit()
	{
		InitilizeChildren();
	}

	/// <summary>
	/// Create the buttons, the track and the thumb.
	/// </summary>

	protected virtual void InitilizeChildren()
	{
		mIncreaseButton = AddWidget<UIImageButton>("LeftButton");
		mIncreaseButton.serializable = false;
		mIncreaseButton.dir = UISubPicture.ImageDirection.Left;
		mIncreaseButton.AddScript<USEventListener>().onMouseClick = OnUpClick;

		mDecreaseButton = AddWidget<UIImageButton>("RightButton");
		mDecreaseButton.serializable = false;
		mDecreaseButton.dir = UISubPicture.ImageDirection.Right;
		mDecreaseButton.AddScript<USEventListener>().onMouseClick = OnDownClick;

		mBackGround = AddWidget<UISubPicture>("Background");
		mBackGround.serializable = false;
		mBackGround.AddScript<USEventListener>().onMouseClick = OnScrollbarClick;

		mThumb = mBackGround.AddWidget<UIImageButton>("Thumb");
		mThumb.serializable = false;
		mThumb.dir = UISubPicture.ImageDirection.Up;
		mThumb.AddScript<USEventListener>().onMouseMove = OnThumbMove;

		prefix = "Scrollbar";
	}

	public override void OnLayerChanged()
	{
		mIncreaseButton.SetLayer(layer, false);
		mDecreaseButton.SetLayer(layer, false);
		mBackGround.SetLayer(layer, false);
		mThumb.SetLayer(layer + 1, false);
	}

	/// <summary>
	/// The end buttons are square, as wide as the bar is high; the track fills the rest.
	/// </summary>

	public override bool OnUpdate(bool dimensionsChanged)
	{
		if (dimensionsChanged)
		{
			mIncreaseButton.region.SetRight(0f, region.calculatedHeight - 1f);
			mIncreaseButton.Update(region, dimensionsChanged);

			mDecreaseButton.region.SetLeft(1f, -(region.calculatedHeight - 1f));
			mDecreaseButton.Update(region, dimensionsChanged);

			mBackGround.region.SetLeft(0f, region.calculatedHeight + 3f);
			mBackGround.region.SetRight(1f, -(region.calculatedHeight + 3f));
			mBackGround.Update(region, dimensionsChanged);

			AdjustThumbPosition();
		}
		return dimensionsChanged;
	}

	/// <summary>
	/// Place the thumb on the track for the current value.
	/// </summary>

	protected virtual void AdjustThumbPosition()
	{
		UIRegion sub = mBackGround.subRegion;
		float length = sub.calculatedHeight * 2f;
		float available = sub.calculatedWidth - length;

		mThumb.region.SetRect(available * value, 0f, length, sub.calculatedHeight);
	}

	/// <summary>
	/// Value of the given point on the track.
	/// </summary>

	protected virtual float GetPositionValue(Vector2 pos)
	{
		return (pos.x - mBackGround.subRegion.calculatedLeft) / mBackGround.subRegion.calculatedWidth;
	}

	protected void OnUpClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		value -= mScrollAmount;
	}

	protected void OnDownClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		value += mScrollAmount;
	}

	protected void OnScrollbarClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		value = GetPositionValue(pos);
	}

	/// <summary>
	/// Dragging the thumb moves the value by the share of the track moved.
	/// </summary>

	protected virtual void OnThumbMove(UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		if (dragging && mBackGround.subRegion.calculatedWidth > 0f)
			value += delta.x / mBackGround.subRegion.calculatedWidth;
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Value")) { mValue = Mathf.Clamp(node.AsFloat(), 0f, 1f); return true; }
		if (node.TagIs("Scroll Amount")) { scrollAmount = node.AsFloat(); return true; }
		if (node.TagIs("Prefix")) { prefix = node.AsString(); return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		node.AddChild("Value", mValue);
		node.AddChild("Scroll Amount", mScrollAmount);
		if (mPrefix != null) node.AddChild("Prefix", mPrefix);
	}
}
