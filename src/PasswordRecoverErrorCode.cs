/// <summary>
/// Password recovery error whose value is the app code for a failed secret-code verification.
/// </summary>
public enum PasswordRecoverErrorCode
{
	PasswordRecoveryFailure = GSFAppCode.SECRET_CODE_VERIFICATION_FAILED
}
