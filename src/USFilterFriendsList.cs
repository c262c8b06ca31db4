/// <summary>
/// Filters a friends grid by what is typed in its input: the grid shows only the friends whose
/// names contain the (lower-cased) text. The grid hands itself over in mSearchGrid.
/// </summary>

public class USFilterFriendsList : UIScript
{
	public UIGridDynamicLength mSearchGrid;

	string mLastText = string.Empty;

	public override void OnUpdate(bool dimensionsChanged)
	{
		UIInput input = owner as UIInput;
		if (input == null || mSearchGrid == null) return;

		string text = input.text ?? string.Empty;

		// The default text shown in an empty box is no search
		if (text == input.defaultText) text = string.Empty;

		if (text != mLastText)
		{
			mLastText = text;

			USPopulateFriendGrid grid = mSearchGrid.GetScript<USPopulateFriendGrid>();
			if (grid != null) grid.SearchTerm = text.ToLower();
		}
	}
}
