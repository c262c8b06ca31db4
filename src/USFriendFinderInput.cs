/// <summary>
/// The friend finder's search box: TextInput is what has been typed, and OnTrigger empties the
/// box once the search has been sent.
/// </summary>

public class USFriendFinderInput : UIScript
{
	protected UIMultilineInput mTextInput;

	public string TextInput
	{
		get { return mTextInput.text; }
		set { mTextInput.text = value; }
	}

	public override void OnInit()
	{
		mTextInput = owner as UIMultilineInput;
	}

	public virtual void OnTrigger(object param)
	{
		mTextInput.text = string.Empty;
	}
}
