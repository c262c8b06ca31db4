/// <summary>
/// Keeps an object id on a widget, for its click handler to read.
/// </summary>
public class USGSFOID : UIScript
{
	public GSFOID oid;
}
