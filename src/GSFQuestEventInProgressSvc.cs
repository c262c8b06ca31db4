/*
 * The request and response add no fields, so each one serializes only what its GSFClientService
 * base class writes.
 */
#pragma warning disable 108, 114

public class GSFQuestEventInProgressSvc : GSFClientService
{
	public GSFQuestEventInProgressSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{

	public GSFRequest() {}
}

public class GSFResponse : GSFClientService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
