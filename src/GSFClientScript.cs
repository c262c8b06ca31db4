/// <summary>
/// An empty class with no members or serialization of its own.
/// </summary>
public class GSFClientScript
{

}
