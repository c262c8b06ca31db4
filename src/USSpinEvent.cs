using UnityEngine;

/// <summary>
/// One name of a name wheel: when its event fires it slides by "Distance" while fading out over
/// "Duration" seconds, then raises its "Done Event" with a WidgetData, from which the wheel puts
/// it back and gives it its new name. "Final" marks the last name of the wheel to finish.
/// </summary>

public class USSpinEvent : GameEvents
{
	/// <summary>
	/// The spinning widget and what it looked like before the spin.
	/// </summary>

	public class WidgetData
	{
		public UIWidget owner;
		public bool final;
		public bool originalShadow;
		public float originalAlpha;

		// Absolute offsets of the left, top, right and bottom edges
		public Rect originalLocation;
	}

	string mDoneEvent;
	bool mFinal = false;
	float mDuration = 0.3f;
	float mDistance = 20f;

	WidgetData mData;
	float mStart = -1f;

	public override void FireEvent(object param)
	{
		if (mStart >= 0f) return;

		mData = new WidgetData();
		mData.owner = owner;
		mData.final = mFinal;
		mData.originalLocation = new Rect(owner.region.left.mAbsolute, owner.region.top.mAbsolute,
			owner.region.right.mAbsolute, owner.region.bottom.mAbsolute);

		UITextArea text = owner as UITextArea;
		if (text != null)
		{
			mData.originalShadow = text.shadow;
			mData.originalAlpha = text.textColor.a;
			text.shadow = false;
		}
		mStart = Time.time;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mStart < 0f) return;

		float t = (mDuration > 0f) ? (Time.time - mStart) / mDuration : 1f;

		if (t >= 1f)
		{
			mStart = -1f;
			if (!string.IsNullOrEmpty(mDoneEvent)) EventReceiver.TriggerEvent(mDoneEvent, mData);
			return;
		}

		Rect o = mData.originalLocation;
		UIRegion r = owner.region;
		r.SetTop(r.top.mRelative, o.y + mDistance * t);
		r.SetBottom(r.bottom.mRelative, o.height + mDistance * t);

		UITextArea text = owner as UITextArea;
		if (text != null)
		{
			Color c = text.textColor;
			text.textColor = new Color(c.r, c.g, c.b, mData.originalAlpha * (1f - t));
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		if (!node.hasChildren) return;

		foreach (TreeNode child in node.children)
		{
			if (child.TagIs("Done Event")) mDoneEvent = child.AsString();
			else if (child.TagIs("Final")) mFinal = child.AsBool();
			else if (child.TagIs("Duration")) mDuration = child.AsFloat();
			else if (child.TagIs("Distance")) mDistance = child.AsFloat();
		}
	}
}
