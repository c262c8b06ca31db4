using UnityEngine;

public class UIWebPicture : UIPicture
{
	// URL this picture should load
	protected string mURL;
	
	///////////////////////////////////////////////////////////////////////////
	
	public string url
	{
		get { return mURL; }
		set { mURL = value; }
	}
	
	///////////////////////////////////////////////////////////////////////////

	// Save the widget to file
	public override void OnSerializeTo (TreeNode node)
	{
		base.OnSerializeTo(node);
		// The URL is always written, even when unset.
		node.AddChild("URL", mURL);
	}
	
	// Load the widget from file
	public override bool OnSerializeFrom (TreeNode node)
	{
		// The URL tag is handled here first; every other tag falls through to the base picture.
		if (node.TagIs("URL"))
		{
			mURL =  node.AsString();
			return true;
		}
		return base.OnSerializeFrom(node);
	}
}
