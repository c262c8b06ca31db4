/// <summary>
/// Application codes of session and account errors, as GSFAC and GSFErrorCodes number them.
/// </summary>
public enum GSFErrorCode
{
	SessionAlreadyInUse = GSFAC.SESSION,
	ConversationCreationFailed = GSFAC.RULE_DEFINITION,
	RequestTimedOut = GSFAC.EXPIRED,
	NoCurrentSession = GSFAppCode.NOT_LOG_IN,
	UserAlreadyExists = GSFErrorCodes.UserServiceErrors.USERNAME_NOT_AVAILABLE
}
