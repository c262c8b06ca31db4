/// <summary>
/// A MelsaVoObject subclass that adds no members or serialization of its own.
/// </summary>
public class GSFInfractionType : MelsaVoObject
{

}
