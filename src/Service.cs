/// <summary>
/// Message numbers named after their service classes.
/// </summary>
public static class Service
{
	public static class ServiceID
	{
		public const int GSFReportAbuseSvc = GSFUserMessageTypes.REPORT_ABUSE;
	}
}
