using UnityEngine;
public class USSwapImages : UIScript
{
	/// <summary>
	/// A period of 0 or less disables swapping.
	/// </summary>
	private float mPeriod = 0f;
	private float mFlipTime = 0f;
	
	private string mImage1Str = null;
	private string mImage2Str = null;
	
	private UIWidget mImage1 = null;
	private UIWidget mImage2 = null;
	
	private bool mFirstTime = true;
	private bool mFirstImage = true;
	
	public USSwapImages()
		: base()
	{
	}
	
    public override void OnUpdate(bool dimensionsChanged)
    {
		// First try to find the images
		if (mImage1 == null && mImage1Str != null)
			mImage1 = owner.FindWidget(mImage1Str);
		
		if (mImage2 == null && mImage2Str != null)
			mImage2 = owner.FindWidget(mImage2Str);
		
		// Make sure both images exist and the period isn't 0
		if (mImage1 != null && mImage2 != null && mPeriod > 0f)
		{
			// The first frame with both images found starts the clock without swapping.
			if (mFirstTime)
			{
				mFirstTime = false;
				mFlipTime = Time.time;
			}
			else if (Time.time - mFlipTime >= mPeriod)
			{
				// It's time to flip the images, update the time to be the new time
				mFlipTime = Time.time;
				
				// Fade out the current image, and fade in the other one.
				// Update which image is being shown
				if (mFirstImage)
				{
					mFirstImage = false;
					// A new fade script is added on every swap, for both images.
					mImage1.AddScript<USFadeOut>();
					mImage2.AddScript<USFadeIn>();
				}
				else
				{
					mFirstImage = true;
					mImage2.AddScript<USFadeOut>();
					mImage1.AddScript<USFadeIn>();
				}
			}
		}
    }
	
    public override void OnSerializeFrom(TreeNode node)
    {
		if (node.TagIs("Image1"))
			mImage1Str = node.AsString();
		else if (node.TagIs("Image2"))
			mImage2Str = node.AsString();
		else if (node.TagIs("Period"))
			mPeriod = node.AsFloat();
    }
}
