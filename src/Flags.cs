/// <summary>
/// A set of bit flags: Get(mask) is true when every bit of mask is set, so Get(Whole) needs the
/// Whole bit as well as the four edges.
/// </summary>
public class Flags
{
	private int mValue;

	public bool Get(int mask)
	{
		return (mValue & mask) == mask;
	}

	public void Set(int mask)
	{
		mValue |= mask;
	}

	public void Set(int mask, bool value)
	{
		if (value)
		{
			mValue |= mask;
		}
		else
		{
			mValue &= ~mask;
		}
	}
}
