/// <summary>
/// Re-exposes inherited constants such as LOGIN under PascalCase names, and declares request and
/// response types that add nothing to their MelsaVoService bases.
/// </summary>
public class GSFUserService : MelsaVoService
{
	public const int Login = LOGIN;
	public const int Logout = LOGOUT;
	public const int ReLogin = RELOGIN;
	public const int GetLangLocale = GET_LANG_LOCALE;
	public const int GetSiteFrame = GET_SITE_FRAME;
	public const int GetTiers = GET_TIERS;
	public const int CompleteTutorial = COMPLETE_TUTORIAL;

	public class GSFResponse : MelsaVoService.GSFResponse
	{}
	public class GSFRequest : MelsaVoService.GSFRequest
    {}

}
