/*
 * Holds string constants for UI widget names, plus the item, trigger and microgame enums used with
 * them. Most constants whose names end in _Layout have the value "root uiwidget " followed by a
 * layout name, while buttons, frames, panels and the radial layouts use bare names. Because these
 * are const fields, each value is copied into calling code at compile time, so changing one means
 * rebuilding everything that reads it. Most of the enums number their members implicitly from
 * zero, so a member's position in the list is its stored value.
 */
using UnityEngine;

public static class UIWidgetName {
	
	/// <summary>
	/// Layout values carry the full "root uiwidget " prefix. A lookup that compares against just
	/// the layout name will not match, because C# string equality compares every character.
	/// </summary>
	public const string Aquarium_Editor_Layout = "root uiwidget Aquarium_Layout";
	/// <summary>
	/// "BuildFilter" is a prefix of MazeFilter_Button's "BuildFilterBtn", so a StartsWith or
	/// Contains match on this value would also hit that button.
	/// </summary>
	public const string BuilderMode_HomeEdit_Button = "BuildFilter";

	/// <summary>
	/// The value names a ChatBubble layout, not Chat_Layout, so search for the value as written.
	/// Chat_NPC_Layout and NPC_Chat_Layout below hold two other layout values.
	/// </summary>
	public const string Chat_Layout = "root uiwidget ChatBubble_Layout";

	public const string ChatLog_MainUI_Grid = "PublicChatGrid";
	public const string ChatLog_MainUI_Widget = "ChatWindow";
	
	/// <summary>
	/// Chat_NPC_Layout and NPC_Chat_Layout differ only in word order, but their values are
	/// different layouts: "Chat_Layout_NPC" here and "TaskChatLayout" below.
	/// </summary>
	public const string Chat_NPC_Layout ="root uiwidget Chat_Layout_NPC";

	public const string Consumables_PopUp_Layout = "root uiwidget Supersnack_Layout";
	public const string ConsumablesFilter_Button = "ConsumablesFilterBtn";

	public const string DecorateMode_HomeEdit_Button = "DecorateFilterHome";
	public const string DecorateMode_YardEdit_Button = "DecorateFilterYard";

	public const string VisitingHomeName = "HomeName";
	
	public const string DressZing_MainUI_Button = "DressCharacter";
	public const string Dressed_Clothing_Icon = "DressedClothingIcon";
	
	public const string Emote_Layout = "root uiwidget Emote_Layout";
	public const string Emotes_MainUI_Button = "EmotesBtn";
	
	public const string EStorePoints_Layout = "root uiwidget E_Store_Points";
	public const string Exit_Layout = "root uiwidget ExitMessage_Layout";
	
	public const string BackPack_MainUI_Button = "BackPack";
	
	public const string FishingReward_Layout = "root uiwidget RewardWindow_Layout";
	public const string FriendsList_Layout = "root uiwidget FriendsList_Layout";
	
	public const string GameNix_Layout = "root uiwidget Game_Nix_Layout";
	public const string GoodJob_Layout = "root uiwidget GoodJob_Layout";
	
	public const string HomeEdit_Layout = "root uiwidget HomeEdit_Layout";
	
	public const string HomeInvite_Layout = "root uiwidget Home_Invite_Layout";
	public const string HouseFilter_Button = "HomeFilterBtn";
	
	public const string HUD_Layout = "root uiwidget HUD_Layout";
	public const string HUD_WindowGroup = "HUDIconGroup";
	
	/// <summary>
	/// "Dock" is the tail of "BtnMinDock" and of ChatMinimazedDock_UI's "Minimazed Dock". An
	/// EndsWith or Contains test for Inventory_MainUI_Frame would therefore match three widgets,
	/// not one.
	/// </summary>
	public const string Inventory_MainUI_Button = "BtnMinDock";
	public const string Inventory_MainUI_Frame = "Dock";
	public const string ItemReward_Layout = "root uiwidget ItemReward_Layout";
	
	/// <summary>
	/// The two journal page values contain a space, so they must be matched exactly, space
	/// included.
	/// </summary>
	public const string JournalUI_NextPage_Button = "Go Right";
	public const string JournalUI_PrevPage_Button = "Go Left";
	
	public const string Loading_Layout = "root uiwidget Loading_Layout";
	public const string IntroLoading_Layout = "root uiwidget IntroLoading_Layout";
	
	public const string MazeFilter_Button = "BuildFilterBtn";
	/// <summary>
	/// No "root uiwidget " prefix is used here, or on the other radial layout names, even though
	/// the constant name ends in _Layout.
	/// </summary>
	public const string Maze_Radial_Layout = "Maze_Radial";
	
	public const string MessageCenter_MainUI_Button = "NotificationBtn";
	/// <summary>
	/// The value is "Notification", while Notification_Layout uses "NotificationsLayout", with a
	/// plural and no underscore. The two are not interchangeable.
	/// </summary>
	public const string Message_GeneralNotificationNumber = "Notification";

	public const string MicroGame_UI_Boundary = "Microgame UI Boundary";
	
	public const string MiniGame_Fade_Layout = "root uiwidget minigame_fade_Layout";
	public const string MiniMap_Panel = "MiniMap";
	public const string MiniMap_MainUI_Button = "MiniMapBtn";
	public const string MobQuest_Layout = "root uiwidget MobQuest_Layout";
	public const string MobQuestHUD_Layout = "root uiwidget MobQuest_HUD_Layout";
	public const string MobQuestReward_Layout = "root uiwidget MobQuestReward_Layout";
	public const string Money_MainUI_Frame = "MoneyFrame";
	public const string MultiplayerGame_Layout = "root uiwidget CosmicCrystals_Layout";
	public const string MultiplayerRune_Layout = "root uiwidget RuneIMP_Layout";
	public const string DroneWidget = "DoneArea";
	/// <summary>
	/// DroneTextArea and DroneText differ only by the space in "Drone Text", so exchanging the two
	/// constants goes unnoticed by the compiler.
	/// </summary>
	public const string DroneTextArea = "DroneText";
	public const string DroneText = "Drone Text";
	public const string CrystalWidget = "CrystalsArea";
	public const string NewTaskAvailable_Layout = "root uiwidget NewTaskAvailable_Layout";
	
	public const string Notification_Layout = "root uiwidget NotificationsLayout";
	
	public const string NPC_Chat_Layout = "root uiwidget TaskChatLayout";
	public const string NPC_Delivery_Layout = "root uiwidget TaskDelivery_Layout";
	public const string NPC_Radial_Layout = "NPC_Radial";
	
	public const string Object_Radial_Layout = "Object_Radial";
	
	public const string P2P_Radial_Layout = "P2P_Radial";
	
	public const string PetFilter_Button = "PetFilterBtn";
	public const string Player_Radial_Layout = "Player_Radial";
	public const string Portrait_MainUI = "Portrait";
	public const string PortraitToggle_MainUI_Button = "PortraitButton";
	
	public const string SteamAwards_Layout = "root uiwidget WorldShop_Steam_Layout";
	/// <summary>
	/// The value has a space and an upper-case suffix, "Subscribe BTN". Exact-match comparisons
	/// must keep both.
	/// </summary>
	public const string Subscribe_MainUI_Button = "Subscribe BTN";
	
	public const string Task_Layout = "root uiwidget JobFrame_Layout";
	public const string Task_FriendList_Btn = "TaskFriendListBtn";
	public const string Task_Complete_Layout = "root uiwidget Task_Complete_Layout";
	public const string TaskV1_Layout = "root uiwidget TaskV1_Layout";
	public const string TaskV2_Layout = "root uiwidget TaskV2_Layout";
	
	public const string TravelToHome_Button = "HomeBtn";
	public const string TravelToSpringZone_Button = "ZoneBtn";
	
	public const string QuickChat_Layout = "root uiwidget QuickChat_Layout";
	
	public const string WheelGame_Layout = "root uiwidget KarmasWheel_Layout";
	/// <summary>
	/// "WorldMap" is a bare name, while WorldMap_Layout has the prefixed form. Code that wants the
	/// layout must use the other constant.
	/// </summary>
	public const string WorldMap_Button = "WorldMap";
	public const string WorldMap_Layout = "root uiwidget WorldMap_Layout";

	public const string YardFilter_Button = "YardFilterBtn";
	
	public const string ZoneMap_Layout = "root uiwidget ZoneMap_Layout";
	
	public const string NPCStore_Layout = "root uiwidget NPCStore_Layout";
	
	public const string Quickswitch_Button = "SwitchPetBtn";

	public const string WorldStore_Button = "ShopBtn";

	public const string QuickChat_Button = "QuickChat";
	
	public const string ChatSystem_Area_UI = "ChatSystem";
	
	public const string ChatMinimazedDock_UI = "Minimazed Dock";
	
	public const string Tutorial_Arrow = "Tutorial Arrow";


	public const string Relationships_Layout = "root uiwidget Relationships_Layout";

	//FILTERS
	public const string DancesFilter_Button = "EmoteDances";
	public const string FeelingsFilter_Button = "EmoteFeelings";
	public const string GesturesFilter_Button = "EmoteGestures";
	public const string ShowOffFilter_Button = "EmoteShowOff";

	//MISCELLANEOUS
	public const string DressYourZing_Layout = "root uiwidget DressYourZing_Layout";
	public const string Free_Play_Layout = "root uiwidget Free_Play_Layout";
	public const string FriendsList_Mask_Layout = "root uiwidget FriendsList_Mask_Layout";
	public const string HelpGuide_Layout = "root uiwidget HelpGuide_Layout";
	public const string Options_Layout = "root uiwidget Options_Layout";
	public const string Settings_Layout = "root uiwidget Settings_Layout";
	
	
	public const string WorldShop_Layout = "root uiwidget WorldShop_Layout";

	//JOURNAL
	public const string Journal_Layout = "root uiwidget Journal_Layout";
	/// <summary>
	/// This value does not follow the "root uiwidget " pattern used by the layout constants around
	/// it.
	/// </summary>
	public const string Journal_Main = "new Container Panel 599";
	public const string JournalCard_Layout = "root uiwidget Journal_Cards_Layout";

	//TOP
	public const string MessageCenter_Layout = "root uiwidget MessageCenter_Layout";

	//REWARD LAYOUTS
	public const string CosmicCrystalsReward_Layout = "root uiwidget CosmicCrystalsReward_Layout";
	public const string TeamAdventure_WinLose_Layout = "root uiwidget TeamAdventure_WinLose_Layout";
	public const string ExternalSiteFriendsAdd_Button = "ExternalSiteAdd";	
}


/// <summary>
/// Values are implicit, from Clothing = 0 to VotingSigns = 43. Invalid sits in the middle at 25, so
/// a test such as value &gt;= Invalid does not separate valid types from invalid ones. Inserting a
/// member shifts every later number.
/// </summary>
public enum ItemType
{
	Clothing,
	EmoteItem,
	MazeItem,
	MazePiece,
	TestFood,
	Wallpaper,
	Flooring, 
	Yard, 
	Door, 
	Window, 
	Decoration, 
	WallDecoration, 
	Placable, 
	Back,
	Face,
	Hands,
	Hat,
	Jacket,
	LowerBody,
	Shoes,
	UpperBody,
	Bed,
	Chairs,
	Rug,
	Table,
	Invalid,
	Hallpaper,
	Housepaper,
	RoofDecoration,
	RightHand,
	Fishing,
	House,
	Upgrade,
	Dances,
	Feelings,
	Gestures,
	ShowOff,
	Aquarium,
	Fish,
	AcceptsMountable,
	Abilities,
	ConsumableVanity,
	ConsumableAbility,
	VotingSigns,
}

/// <summary>
/// Invalid is -1, so default(ItemFilterType) and an uninitialised field read as AvatarItem (0), not
/// as Invalid.
/// </summary>
public enum ItemFilterType
{
	Invalid					=-1,
	AvatarItem				=0,
	Decoration				=1,
	Yard					=2,
	MazeItem				=3,
	Clothing				=4,
	HouseCategory			=5,
	Dances					=6,
	Feelings				=7,
	Gestures				=8,
	ShowOff					=9,
	Abilities				=10,
	ConsumableCategory		=11,
}

/// <summary>
/// Names are shared with ItemType, but the numbers differ. Decoration is 1 here and 10 in ItemType,
/// and Invalid is last here at 29. Converting between the two enums by casting the integer
/// therefore lands on the wrong member; convert by name instead.
/// </summary>
public enum ItemCategory
{ 
	Clothing, 
	Decoration, 
	Door, 
	EmoteItem, 
	Flooring, 
	Hallpaper, 
	Housepaper, 
	MazePiece, 
	Placable, 
	RoofDecoration, 
	Rug, 
	WallDecoration, 
	Wallpaper, 
	Window, 
	Yard, 
	Fishing, 
	House, 
	Upgrade ,
	Dances,
	Feelings,
	Gestures,
	ShowOff,
	Aquarium,
	Fish,
	AcceptsMountable,
	Abilities,
	ConsumableVanity,
	ConsumableAbility,
	VotingSigns,
	Invalid,
}


/// <summary>
/// OnClickObject is 0, so an unset TriggerType field defaults to it.
/// </summary>
public enum TriggerType
{
	OnClickObject,
	OnEnterRegion,
	OnImmediate
}

/// <summary>
/// None is 0, so an unset MicrogameType reads as None. ToBeCreated is the highest value, 12.
/// </summary>
public enum MicrogameType
{
	None,
	SequenceMatcher,
	SequenceSwap,
	SequenceSimon,
	Matcher,
	BarMatch,
	Gesture,
	Memotest,
	ConnectTheDots,
	PuzzleGame,
	NeighborSwap,
	ItemDelivery,
	ToBeCreated
};
