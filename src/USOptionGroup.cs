/// <summary>
/// Stores the selected option name and calls OnValueChange on the next update after it changes;
/// equal names are ignored.
/// </summary>
public class USOptionGroup : UIScript
{
	protected string mSelection;

	protected bool mChanged;

	public string selection
	{
		get
		{
			return mSelection;
		}
		set
		{
			if (mSelection != value)
			{
				mSelection = value;
				mChanged = true;
			}
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mChanged)
		{
			mChanged = false;
			OnValueChange();
		}
	}
}
