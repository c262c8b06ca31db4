/// <summary>
/// Shows how many gifts the player has received in its label; the one in the layout is
/// reachable as Instance.
/// </summary>

public class USGiftQuantityLabel : UIScript
{
	static USGiftQuantityLabel mInstance;

	public static USGiftQuantityLabel Instance { get { return mInstance; } }

	public override void OnInit()
	{
		mInstance = this;
	}

	public override void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	public void SetQuantity(int quantity)
	{
		UILabel label = owner as UILabel;
		if (label != null) label.text = quantity.ToString();

		UIBitmapFont bitmap = owner as UIBitmapFont;
		if (bitmap != null)
		{
			bitmap.text = quantity.ToString();
			bitmap.SetChars(bitmap.text);
		}
	}
}
