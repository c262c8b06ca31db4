/// <summary>
/// The request and response add no fields or overrides, so each behaves exactly as its
/// GSFClientService base type.
/// </summary>
public class GSFProcessCrispMessageSvc : GSFClientService
{
    public GSFProcessCrispMessageSvc()
        : base()
    {
    }
	 public class GSFRequest : GSFClientService.GSFRequest
	 {
		public GSFRequest()
		{
		}
	 }
	 public new class GSFResponse : GSFClientService.GSFResponse
	 {
		public GSFResponse()
		{
		}
	 }
}
