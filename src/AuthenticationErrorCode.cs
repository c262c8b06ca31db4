/// <summary>
/// Application codes a failed login answers with.
/// </summary>
public enum AuthenticationErrorCode
{
	IncorrectPassword = GSFAppCode.INVALID_AUTHENTICATION,
	UserSubscriptionExpired = GSFAppCode.UNPAID_ACCOUNT,
	UserLocked = GSFAC.LOCK
}
