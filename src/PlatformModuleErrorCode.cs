/// <summary>
/// Codes of the server platform: OperationRejected is a result code, NoNodeAvailable an
/// application code.
/// </summary>
public enum PlatformModuleErrorCode
{
	OperationRejected = GSFErrorCodes.ResultCodeError.APP,
	NoNodeAvailable = GSFErrorCodes.UserServiceErrors.NO_AVAILABLE_SHARD
}
