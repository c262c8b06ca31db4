/// <summary>
/// Shared constants for the journal UI, holding no state. It has enums for card kinds and tab
/// kinds, and page sizes stored as ItemsPerPage's underlying int values (for example,
/// (int)ItemsPerPage.Pets is 6). It also has the string names used as root identifiers for each tab
/// and card.
/// </summary>
public sealed class Journal
{
    public enum Cards { None, Friend, Npc, Quest, }
    public enum Tabs { None, Achievements, Collections, Pets, Friends, Profile, QuestLog, Registration, AccountLinking, }
    public enum ItemsPerPage
    {
        Achievements = 4,
        Collections = 12,
        Pets = 6,
        Friends = 12,
        QuestLog = 12,
    }
    public const string AchievementsRoot = "Achievements";
    public const string CollectionsRoot = "Collections";
    public const string AccountLinkingRoot = "AccountLinking";
    public const string FriendsRoot = "Friends";
    public const string ProfileRoot = "Profile";
    public const string QuestsRoot = "Quests";
    public const string RegistrationRoot = "Register";
    public const string FriendCardRoot = "Friend Card";
    public const string NpcCardRoot = "NPC Card";
    public const string QuestCardRoot = "Quest Card";
}
