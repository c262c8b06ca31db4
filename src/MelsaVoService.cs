/// <summary>
/// Subclasses GSFRemoteService and nests empty request and response types derived from
/// GSFService's.
/// </summary>
public class MelsaVoService : GSFRemoteService
{

	public class GSFRequest : GSFService.GSFRequest {};
	public class GSFResponse : GSFService.GSFResponse {};
}
