/// <summary>
/// Adds nothing to GSFBusinessObject and serves as the base of the value objects here.
/// </summary>
public class MelsaVoObject : GSFBusinessObject {
    public MelsaVoObject()
    {
		
    }
}
