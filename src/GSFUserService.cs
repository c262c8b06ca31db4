/// <summary>
/// Empty shell whose request and reply types exist only so user services share one base; the wire
/// format is whatever the parent classes write.
/// </summary>
public class GSFUserService : MelsaVoService
{
	public class GSFResponse : MelsaVoService.GSFResponse
	{}
	public class GSFRequest : MelsaVoService.GSFRequest
    {}

}
