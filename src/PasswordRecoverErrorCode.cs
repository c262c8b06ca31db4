/// <summary>
/// Application code of a failed password recovery.
/// </summary>
public enum PasswordRecoverErrorCode
{
	PasswordRecoveryFailure = GSFAppCode.SECRET_CODE_VERIFICATION_FAILED
}
