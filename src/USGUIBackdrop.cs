using UnityEngine;

/// <summary>
/// Puts a plain coloured backdrop (its "Color" setting) behind its widget's contents.
/// Edge names the sides of a widget, as the bits that tweens move.
/// </summary>

public class USGUIBackdrop : UIScript
{
	public static class Edge
	{
		public const byte Left = (byte)USTween.TweenEdge.Left;
		public const byte Right = (byte)USTween.TweenEdge.Right;
		public const byte Top = (byte)USTween.TweenEdge.Top;
		public const byte Bottom = (byte)USTween.TweenEdge.Bottom;
		public const byte TopRight = Top | Right;
	}

	Color mColor = new Color(0f, 0f, 0f, 0.5f);
	UIHighlight mBackdrop;

	public override void OnPostSerialize()
	{
		if (mBackdrop == null)
		{
			mBackdrop = owner.AddWidget<UIHighlight>("Backdrop", true);
			mBackdrop.serializable = false;
			mBackdrop.eventHandling = (uint)UIWidget.EventHandling.None;
			mBackdrop.SetLayer(owner.layer - 1, true);
		}
		mBackdrop.color = mColor;
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Color")) mColor = node.AsColor();
	}

	public override void OnSerializeTo(TreeNode root)
	{
		root.AddChild("Color", mColor);
	}

	public override void OnDestroy()
	{
		if (mBackdrop != null) mBackdrop.DestroySelf();
		mBackdrop = null;
	}
}
