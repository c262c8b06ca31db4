/// <summary>
/// Abstract base for the journal's service classes. It inherits its request plumbing from
/// BaseCommunicationManager and cannot be created directly, because its constructor is protected.
/// Its only members are the delegate types that journal callers pass in to receive service results,
/// such as profile, friends, pets pages, captcha checks, registration outcomes and achievements.
/// </summary>
internal abstract class IJournalServices : BaseCommunicationManager
{
    protected IJournalServices()
    {
    }

    public delegate void JournalCheckCaptchaSvcResponse(bool pResponse);
    public delegate void JournalFriendAvatarsSvcResponse(object callData);
    public delegate void JournalFriendsSvcResponse(JournalFriendsDO pResponse);
    public delegate void JournalNextCaptchaSvcResponse(GSFCaptcha pResponse);
    public delegate void JournalPetsCurrentSvcResponse(JournalPetsDO pResponse);
    public delegate void JournalPetsListSvcResponse(JournalPetsDO pResponse, int pPage);
    public delegate void JournalProfileSvcResponse(JournalProfileDO pResponse);
    public delegate void JournalRegistrationSvcResponse(bool success, int invalidCodeCount, int invalidCodeThreshold);
    public delegate void JournalRenameZingSvcResponse(string pName, GSFPlayerAvatar pAvatar);
    public delegate void JournalCallarelStatusSvcResponse(bool pEnableCALLAREL, int pHours, int pMinutes);
    public delegate void JournalSvcResponse(JournalDO pResponse);
    public delegate void SelectedPlayerAchievements(JournalAchievementsDO pResponse);
}
