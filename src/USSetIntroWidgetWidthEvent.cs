using UnityEngine;

/// <summary>
/// 
/// Used to set the background box (icon rect) to new size i.e. width and height.
/// Usage: call SetIntroWidgetWidth from the dataset and pass in intended height and width as
/// parameter to it.
/// 
/// ----GOTCHA------ 
/// Width should be equal or lessthan what is specified between the complete tag otherwise
/// icons will expand but the text starting bar will create visible gap between them.
/// ex:
/// 	<UIWidget style="intro_avatar_text"></UIWidget>	
/// 	<UIWidget style="intro_avatar_bg">	
/// 	    <USData>
/// 	        <Query>AvatarName</Query>
/// 	    </USData>
/// 	</UIWidget>
/// -----------------------
/// </summary>
public class USSetIntroWidgetWidthEvent : GameEvents
{
	int mMaxWidth = 0;

	public USSetIntroWidgetWidthEvent() 
	{
	}

	/// <summary>
	/// Grows the shared intro width by param but never past mMaxWidth. With max 300, width 250 and
	/// param 80, it adds 50. A negative param shrinks it. Ignored unless owner is a UIWidget and
	/// param a boxed int.
	/// </summary>
	public override void FireEvent(object param)
	{
		if (owner is UIWidget && param is int)
		{
			// Bring the passed in value
			int widthToIncrease = (int)param;

			// Keep clamping to the max possible size.
			float sizeToSet = Mathf.Min(widthToIncrease, mMaxWidth - USIntroUpdater.Instance.width);

			// Set it onto the object
			USIntroUpdater.Instance.width += sizeToSet;
		}

	}

	/// <summary>
	/// mMaxWidth stays 0 when no MaxWidth tag is present. If several are present, the last one
	/// wins.
	/// </summary>
	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		foreach (TreeNode subNode in node.children)
		{
			if (subNode.TagIs("MaxWidth"))
			{
				mMaxWidth = subNode.AsInt();
			}
		}
	}

}
