/*
 * Makes a label that wraps words by default and stores its alignment as readable names such as
 * "Middle Center", turning those names back into text anchors when loading. Other tags go to the
 * label's own loader, while saving writes the font, text, colors, shadow and alignment here.
 */
using UnityEngine;

/// <summary>
/// A 'label' specialized to act like a text area. It supports word wrapping and
/// aligning the contents in a number of different ways.
/// </summary>

public class UITextArea : UILabel
{
	public UITextArea ()
	{
		// Set in the constructor, so a new text area starts out wrapped.
		mWordWrap = true;
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Alignment"))
		{
			string s = node.AsString();
			// These names must match the ones written in OnSerializeTo; any unrecognized name
			// falls through to UpperLeft.
			if (StringUtility.Equals(s, "Lower Right")) alignment = TextAnchor.LowerRight;
			else if (StringUtility.Equals(s, "Lower Center")) alignment = TextAnchor.LowerCenter;
			else if (StringUtility.Equals(s, "Lower Left")) alignment = TextAnchor.LowerLeft;
			else if (StringUtility.Equals(s, "Middle Right")) alignment = TextAnchor.MiddleRight;
			else if (StringUtility.Equals(s, "Middle Center")) alignment = TextAnchor.MiddleCenter;
			else if (StringUtility.Equals(s, "Middle Left")) alignment = TextAnchor.MiddleLeft;
			else if (StringUtility.Equals(s, "Upper Right")) alignment = TextAnchor.UpperRight;
			else if (StringUtility.Equals(s, "Upper Center")) alignment = TextAnchor.UpperCenter;
			else alignment = TextAnchor.UpperLeft;
			return true;
		}
		return base.OnSerializeFrom(node);
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override void OnSerializeTo(TreeNode node)
	{
		// The font name is left out when there is no font or it is the manager's default, and
		// empty text is left out too.
		if (mFont != null && mFont != UIManager.Instance.defaultFont) node.AddChild("Font", mFont.name);
		if (!string.IsNullOrEmpty(mText)) node.AddChild("Text", mText);
		node.AddChild("Text Color", mTextColor);
		node.AddChild("Shadow", mShadow);
		node.AddChild("Shadow Color", mShadowColor);

		// "Upper Left" has no explicit test on either side; it is the fallback both when writing
		// and when reading, so it still round-trips.
		TreeNode child = node.AddChild("Alignment");

		if (alignment == TextAnchor.LowerRight) child.value = "Lower Right";
		else if (alignment == TextAnchor.LowerCenter) child.value = "Lower Center";
		else if (alignment == TextAnchor.LowerLeft) child.value = "Lower Left";
		else if (alignment == TextAnchor.MiddleRight) child.value = "Middle Right";
		else if (alignment == TextAnchor.MiddleCenter) child.value = "Middle Center";
		else if (alignment == TextAnchor.MiddleLeft) child.value = "Middle Left";
		else if (alignment == TextAnchor.UpperRight) child.value = "Upper Right";
		else if (alignment == TextAnchor.UpperCenter) child.value = "Upper Center";
		else child.value = "Upper Left";
	}
}
