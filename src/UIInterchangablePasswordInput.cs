/// <summary>
/// Password input that shows its default text (such as "Password") in plain letters and
/// switches to stars once something else is typed.
/// </summary>

public class UIInterchangablePasswordInput : UIPasswordInput
{
	protected override bool IsMasked()
	{
		string t = text;
		return !string.IsNullOrEmpty(t) && t != mDefaultText;
	}
}
