/// <summary>
/// Base for popup data: layout path, root widget name, data check.
/// </summary>
public abstract class PopupUIData
{
	private string mLayoutName;
	private string mRootWidgetName;
	
	public abstract string LayoutName { get; }
	public abstract string RootWidgetName { get; }

	public abstract bool HasData();
}
