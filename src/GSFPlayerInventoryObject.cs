/// <summary>
/// Adds no members and serializes exactly as MelsaVoObject.
/// </summary>
public class GSFPlayerInventoryObject : MelsaVoObject
{
	public GSFPlayerInventoryObject() : base()
	{
	}
}
