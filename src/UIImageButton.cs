/// <summary>
/// Button drawn from a single image that can be turned to face any direction (such as the arrow
/// buttons of a scroll bar).
/// </summary>

public class UIImageButton : UIButton
{
	/// <summary>
	/// Which direction should be considered the 'top' of the image.
	/// </summary>

	public UISubPicture.ImageDirection dir
	{
		get { return mImage.dir; }
		set { mImage.dir = value; }
	}
}
