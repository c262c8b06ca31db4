/// <summary>
/// Text input that draws what is typed as a row of stars.
/// </summary>

public class UIPasswordInput : UIInput
{
	protected override bool IsMasked()
	{
		return true;
	}
}
