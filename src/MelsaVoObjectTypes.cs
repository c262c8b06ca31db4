using System;
using u = UnityEngine;

/// <summary>
/// Numeric object-type codes, one per server record type, running without gaps from 1 to 194. Each
/// value is a wire identifier, so an existing number must never be renumbered or reused. New types
/// take the next free number.
/// </summary>
public class MelsaVoObjectTypes : GSFObjectTypes
{
	/// <summary>Identifier object type for type Player. </summary>
	public const int PLAYER = 1;
	/// <summary>Identifier object type for type Asset. </summary>
	public const int ASSET = 2;
	/// <summary>Identifier object type for type Npc_Weight. </summary>
	public const int NPCWEIGHT = 3;
	/// <summary>Identifier object type for type Slot. </summary>
	public const int SLOT = 4;
	/// <summary>Identifier object type for type Item_Category. </summary>
	public const int ITEMCATEGORY = 5;
	/// <summary>Identifier object type for type Item. </summary>
	public const int ITEM = 6;
	/// <summary>Identifier object type for type Player_Maze. </summary>
	public const int PLAYER_MAZE = 7;
	/// <summary>Identifier object type for type Community_Maze. </summary>
	public const int COMMUNITY_MAZE = 8;
	/// <summary>Identifier object type for type System_Maze. </summary>
	public const int SYSTEM_MAZE = 9;
	/// <summary>Identifier object type for type Avatar. </summary>
	public const int AVATAR = 10;
	/// <summary>Identifier object type for type Player_Avatar. </summary>
	public const int PLAYER_AVATAR = 11;
	/// <summary>Identifier object type for type Quest_type. </summary>
	public const int QUEST_TYPE = 12;
	/// <summary>Identifier object type for type Npc. </summary>
	public const int NPC = 13;
	/// <summary>Identifier object type for type Maze_search_criteria. </summary>
	public const int MAZE_SEARCH_CRITERIA = 14;
	/// <summary>Identifier object type for type Quest. </summary>
	public const int QUEST = 15;
	/// <summary>Identifier object type for type Zone. </summary>
	public const int ZONE = 16;
	/// <summary>Identifier object type for type Race_mode. </summary>
	public const int RACE_MODE = 17;
	/// <summary>Identifier object type for type Game_mode. </summary>
	public const int GAME_MODE = 18;
	/// <summary>Identifier object type for type Lang_Locale_Pair. </summary>
	public const int LANG_LOCALE_PAIR = 19;
	/// <summary>Identifier object type for type Building. </summary>
	public const int BUILDING = 20;
	/// <summary>Identifier object type for type Build_Inventory. </summary>
	public const int BUILD_INVENTORY = 21;
	/// <summary>Identifier object type for type Player_Collection_Items. </summary>
	public const int PLAYER_COLLECTION_ITEMS = 22;
	/// <summary>Identifier object type for type Reporting_level. </summary>
	public const int REPORTING_LEVEL = 23;
	/// <summary>Identifier object type for type Inventory. </summary>
	public const int INVENTORY = 24;
	/// <summary>Identifier object type for type Maze_Piece. </summary>
	public const int MAZE_PIECE = 25;
	/// <summary>Identifier object type for type Piece_Category. </summary>
	public const int PIECE_CATEGORY = 26;
	/// <summary>Identifier object type for type Notification_Category. </summary>
	public const int NOTIFICATION_CATEGORY = 27;
	/// <summary>Identifier object type for type Notification. </summary>
	public const int NOTIFICATION = 28;
	/// <summary>Identifier object type for type Player_Notification. </summary>
	public const int PLAYER_NOTIFICATION = 29;
	/// <summary>Identifier object type for type Player_Game_History_Stage. </summary>
	public const int PLAYER_GAME_HISTORY_STAGE = 30;
	/// <summary>Identifier object type for type Village_Flag. </summary>
	public const int VILLAGE_FLAG = 31;
	/// <summary>Identifier object type for type Player_Maze_Thumbnail. </summary>
	public const int PLAYER_MAZE_THUMBNAIL = 32;
	/// <summary>Identifier object type for type Community_Maze_Thumbnail. </summary>
	public const int COMMUNITY_MAZE_THUMBNAIL = 33;
	/// <summary>Identifier object type for type Player_Maze_Rating. </summary>
	public const int PLAYER_MAZE_RATING = 34;
	/// <summary>Identifier object type for type System_Maze_Rating. </summary>
	public const int SYSTEM_MAZE_RATING = 35;
	/// <summary>Identifier object type for type Player_Notification_Option. </summary>
	public const int PLAYER_NOTIFICATION_OPTION = 36;
	/// <summary>Identifier object type for type Player_Account. </summary>
	public const int PLAYER_ACCOUNT = 37;
	/// <summary>Identifier object type for type Tier. </summary>
	public const int TIER = 38;
	/// <summary>Identifier object type for type Collection_Item. </summary>
	public const int COLLECTION_ITEM = 39;
	/// <summary>Identifier object type for type Collection. </summary>
	public const int COLLECTION = 40;
	/// <summary>Identifier object type for type Player_Friend. </summary>
	public const int PLAYER_FRIEND = 41;
	/// <summary>Identifier object type for type Session. </summary>
	public const int SESSION = 42;
	/// <summary>Identifier object type for type Player_Maze_Play. </summary>
	public const int PLAYER_MAZE_PLAY = 43;
	/// <summary>Identifier object type for type Player_Chat. </summary>
	public const int PLAYER_CHAT = 44;
	/// <summary>Identifier object type for type Chat_Channel_Type. </summary>
	public const int CHAT_CHANNEL_TYPE = 45;
	/// <summary>Identifier object type for type System_Maze_Play. </summary>
	public const int SYSTEM_MAZE_PLAY = 46;
	/// <summary>Identifier object type for type Player_Group_Member. </summary>
	public const int PLAYER_GROUP_MEMBER = 47;
	/// <summary>Identifier object type for type Player_Group. </summary>
	public const int PLAYER_GROUP = 48;
	/// <summary>Identifier object type for type Collectible. </summary>
	public const int COLLECTIBLE = 49;
	/// <summary>Identifier object type for type Player_Stats. </summary>
	public const int PLAYER_STATS = 50;
	/// <summary>Identifier object type for type Player_Infraction. </summary>
	public const int PLAYER_INFRACTION = 51;
	/// <summary>Identifier object type for type Player_Collectible. </summary>
	public const int PLAYER_COLLECTIBLE = 52;
	/// <summary>Identifier object type for type Player_Quest. </summary>
	public const int PLAYER_QUEST = 53;
	/// <summary>Identifier object type for type Quest_Inventory. </summary>
	public const int QUEST_INVENTORY = 54;
	/// <summary>Identifier object type for type Maze_Set. </summary>
	public const int MAZE_SET = 55;
	/// <summary>Identifier object type for type Game. </summary>
	public const int GAME = 56;
	/// <summary>Identifier object type for type Drop_List. </summary>
	public const int DROP_LIST = 57;
	/// <summary>Identifier object type for type Quest_State. </summary>
	public const int QUEST_STATE = 58;
	/// <summary>Identifier object type for type Player_Weekly_Award. </summary>
	public const int PLAYER_WEEKLY_AWARD = 59;
	/// <summary>Identifier object type for type Stats_Type. </summary>
	public const int STATS_TYPE = 60;
	/// <summary>Identifier object type for type Config. </summary>
	public const int CONFIG = 61;
	/// <summary>Identifier object type for type Site_Frame. </summary>
	public const int SITE_FRAME = 62;
	/// <summary>Identifier object type for type Captcha. </summary>
	public const int CAPTCHA = 63;
	/// <summary>Identifier object type for type Player_Gift. </summary>
	public const int PLAYER_GIFT = 64;
	/// <summary>Identifier object type for type Home_Theme. </summary>
	public const int HOME_THEME = 65;
	/// <summary>Identifier object type for type Announcement. </summary>
	public const int ANNOUNCEMENT = 66;
	/// <summary>Identifier object type for type Avatar_Adoption_Item. </summary>
	public const int AVATAR_ADOPTION_ITEM = 67;
	/// <summary>Identifier object type for type Achievement. </summary>
	public const int ACHIEVEMENT = 68;
	/// <summary>Identifier object type for type Languages. </summary>
	public const int LANGUAGES = 69;
	/// <summary>Identifier object type for type Locales. </summary>
	public const int LOCALES = 70;
	/// <summary>Identifier object type for type Player_Game_History. </summary>
	public const int PLAYER_GAME_HISTORY = 71;
	/// <summary>Identifier object type for type Store. </summary>
	public const int STORE = 72;
	/// <summary>Identifier object type for type Store_Item. </summary>
	public const int STORE_ITEM = 73;
	/// <summary>Identifier object type for type Player_Audit. </summary>
	public const int PLAYER_AUDIT = 74;
	/// <summary>Identifier object type for type Audit_Action. </summary>
	public const int AUDIT_ACTION = 75;
	/// <summary>Identifier object type for type Gift_Status. </summary>
	public const int GIFT_STATUS = 76;
	/// <summary>Identifier object type for type Gift_Box. </summary>
	public const int GIFT_BOX = 77;
	/// <summary>Identifier object type for type Room_Layout. </summary>
	public const int ROOM_LAYOUT = 78;
	/// <summary>Identifier object type for type Player_Maze_Piece. </summary>
	public const int PLAYER_MAZE_PIECES = 79;
	/// <summary>Identifier object type for type Community_Maze_Piece. </summary>
	public const int COMMUNITY_MAZE_PIECES = 80;
	/// <summary>Identifier object type for type Rule_Event. </summary>
	public const int RULE_EVENT = 81;
	/// <summary>Identifier object type for type Player_Achievement. </summary>
	public const int PLAYER_ACHIEVEMENT = 82;
	/// <summary>Identifier object type for type Craftable_Item. </summary>
	public const int CRAFTABLE_ITEM = 83;
	/// <summary>Identifier object type for type Craftable_Item_Map. </summary>
	public const int CRAFTABLE_ITEM_MAP = 84;
	/// <summary>Identifier object type for type Dynamic_Surprise. </summary>
	public const int DYNAMIC_SURPRISE = 85;
	/// <summary>Identifier object type for type Player_Dynamic_Surprise. </summary>
	public const int PLAYER_DYNAMIC_SURPRISE = 86;
	/// <summary>Identifier object type for type Player_Crafted_Item. </summary>
	public const int PLAYER_CRAFTED_ITEM = 87;
	/// <summary>Identifier object type for type Store_Theme. </summary>
	public const int STORE_THEME = 88;
	/// <summary>Identifier object type for type Currency. </summary>
	public const int CURRENCY = 89;
	/// <summary>Identifier object type for type Player_Avatar_Outfit. </summary>
	public const int PLAYER_AVATAR_OUTFIT = 90;
	/// <summary>Identifier object type for type Formula. </summary>
	public const int FORMULA = 91;
	/// <summary>Identifier object type for type Ruled_Object. </summary>
	public const int RULED_OBJECT = 92;
	/// <summary>Identifier object type for type Award. </summary>
	public const int AWARD = 93;
	/// <summary>Identifier object type for type Award_Set. </summary>
	public const int AWARD_SET = 94;
	/// <summary>Identifier object type for type Rule. </summary>
	public const int RULE = 95;
	/// <summary>Identifier object type for type Rule_Set. </summary>
	public const int RULE_SET = 96;
	/// <summary>Identifier object type for type State_Object. </summary>
	public const int STATE_OBJECT = 97;
	/// <summary>Identifier object type for type Npc_Script. </summary>
	public const int NPC_SCRIPT = 98;
	/// <summary>Identifier object type for type Player_Home_Invite. </summary>
	public const int PLAYER_HOME_INVITE = 99;
	/// <summary>Identifier object type for type Building_Room_Layout. </summary>
	public const int BUILDING_ROOM_LAYOUT = 100;
	/// <summary>Identifier object type for type Player_Quest_Invite. </summary>
	public const int PLAYER_QUEST_INVITE = 101;
	/// <summary>Identifier object type for type Player_Location_History. </summary>
	public const int PLAYER_LOCATION_HISTORY = 102;
	/// <summary>Identifier object type for type Player_Npc_Interaction_History. </summary>
	public const int PLAYER_NPC_INTERACTION_HISTORY = 103;
	/// <summary>Identifier object type for type Rule_Attribute. </summary>
	public const int RULE_ATTRIBUTE = 104;
	/// <summary>Identifier object type for type Status. </summary>
	public const int STATUS = 105;
	/// <summary>Identifier object type for type Npc_Relationship_Level. </summary>
	public const int NPC_RELATIONSHIP_LEVEL = 106;
	/// <summary>Identifier object type for type Operator. </summary>
	public const int OPERATOR = 107;
	/// <summary>Identifier object type for type Player_Npc_Relationship. </summary>
	public const int PLAYER_NPC_RELATIONSHIP = 108;
	/// <summary>Identifier object type for type Award_Rule_Map. </summary>
	public const int AWARD_RULE_MAP = 109;
	/// <summary>Identifier object type for type Object_Info_Row. </summary>
	public const int OBJECT_INFO_ROW = 110;
	/// <summary>Identifier object type for type Object_Info_Object_Type. </summary>
	public const int OBJECT_INFO_OBJECT_TYPE = 111;
	/// <summary>Identifier object type for type Object_Attributes. </summary>
	public const int OBJECT_ATTRIBUTES = 112;
	/// <summary>Identifier object type for type Player_Rule_State. </summary>
	public const int PLAYER_RULE_STATE = 113;
	/// <summary>Identifier object type for type Bug_Report. </summary>
	public const int BUG_REPORT = 114;
	/// <summary>Identifier object type for type Category. </summary>
	public const int CATEGORY = 115;
	/// <summary>Identifier object type for type Rule_Set_Rule_Map. </summary>
	public const int RULE_SET_RULE_MAP = 116;
	/// <summary>Identifier object type for type Award_Set_Award_Map. </summary>
	public const int AWARD_SET_AWARD_MAP = 117;
	/// <summary>Identifier object type for type Email_Template. </summary>
	public const int EMAIL_TEMPLATE = 118;
	/// <summary>Identifier object type for type State_Object_Award_Rule_Map. </summary>
	public const int STATE_OBJECT_AWARD_RULE_MAP = 119;
	/// <summary>Identifier object type for type Blob_Store. </summary>
	public const int BLOB_STORE = 120;
	/// <summary>Identifier object type for type Crisp_Action. </summary>
	public const int CRISP_ACTION = 121;
	/// <summary>Identifier object type for type Event. </summary>
	public const int EVENT = 122;
	/// <summary>Identifier object type for type Player_Event. </summary>
	public const int PLAYER_EVENT = 123;
	/// <summary>Identifier object type for type Player_Setting. </summary>
	public const int PLAYER_SETTING = 124;
	/// <summary>Identifier object type for type Invalid_Code. </summary>
	public const int INVALID_CODE = 125;
	/// <summary>Identifier object type for type Player_Award_Queue_Item. </summary>
	public const int PLAYER_AWARD_QUEUE_ITEM = 126;
	/// <summary>Identifier object type for type Container. </summary>
	public const int CONTAINER = 127;
	/// <summary>Identifier object type for type Player_Container. </summary>
	public const int PLAYER_CONTAINER = 128;
	/// <summary>Identifier object type for type Village. </summary>
	public const int VILLAGE = 129;
	/// <summary>Identifier object type for type Village_Template. </summary>
	public const int VILLAGE_TEMPLATE = 130;
	/// <summary>Identifier object type for type Player_Container_Type. </summary>
	public const int PLAYER_CONTAINER_TYPE = 131;
	/// <summary>Identifier object type for type Web_Content. </summary>
	public const int WEB_CONTENT = 132;
	/// <summary>Identifier object type for type Chat_History_Search. </summary>
	public const int CHAT_HISTORY_SEARCH = 133;
	/// <summary>Identifier object type for type Eula. </summary>
	public const int EULA = 134;
	/// <summary>Identifier object type for type Village_Template_Plot. </summary>
	public const int VILLAGE_TEMPLATE_PLOT = 135;
	/// <summary>Identifier object type for type Village_Name_Generator. </summary>
	public const int VILLAGE_NAME_GENERATOR = 136;
	/// <summary>Identifier object type for type Player_Village. </summary>
	public const int PLAYER_VILLAGE = 137;
	/// <summary>Identifier object type for type Village_Theme. </summary>
	public const int VILLAGE_THEME = 138;
	/// <summary>Identifier object type for type Village_Plot. </summary>
	public const int VILLAGE_PLOT = 139;
	/// <summary>Identifier object type for type Village_Shard. </summary>
	public const int VILLAGE_SHARD = 140;
	/// <summary>Identifier object type for type Plot_Type. </summary>
	public const int PLOT_TYPE = 141;
	/// <summary>Identifier object type for type Player_Vote. </summary>
	public const int PLAYER_VOTE = 142;
	/// <summary>Identifier object type for type Subscription. </summary>
	public const int SUBSCRIPTION = 143;
	/// <summary>Identifier object type for type Abuse_Report. </summary>
	public const int ABUSE_REPORT = 144;
	/// <summary>Identifier object type for type Infraction_Type. </summary>
	public const int INFRACTION_TYPE = 145;
	/// <summary>Identifier object type for type Player_Bookmark. </summary>
	public const int PLAYER_BOOKMARK = 146;
	/// <summary>Identifier object type for type Village_Item. </summary>
	public const int VILLAGE_ITEM = 147;
	/// <summary>Identifier object type for type Village_Role. </summary>
	public const int VILLAGE_ROLE = 148;
	/// <summary>Identifier object type for type Village_Role_Category. </summary>
	public const int VILLAGE_ROLE_CATEGORY = 149;
	/// <summary>Identifier object type for type Player_Avatar_Award_History. </summary>
	public const int PLAYER_AVATAR_AWARD_HISTORY = 150;
	/// <summary>Identifier object type for type Game_State_Type. </summary>
	public const int GAME_STATE_TYPE = 151;
	/// <summary>Identifier object type for type Village_Role_Player. </summary>
	public const int VILLAGE_ROLE_PLAYER = 152;
	/// <summary>Identifier object type for type Game_Info. </summary>
	public const int GAME_INFO = 153;
	/// <summary>Identifier object type for type Default_Maze. </summary>
	public const int DEFAULT_MAZE = 154;
	/// <summary>Identifier object type for type Default_Maze_Pieces. </summary>
	public const int DEFAULT_MAZE_PIECES = 155;
	/// <summary>Identifier object type for type Player_Received_Messages. </summary>
	public const int PLAYER_RECEIVED_MESSAGES = 156;
	/// <summary>Identifier object type for type Player_Sent_Messages. </summary>
	public const int PLAYER_SENT_MESSAGES = 157;
	/// <summary>Identifier object type for type Player_Sent_Messages_Recipients. </summary>
	public const int PLAYER_SENT_MESSAGES_RECIPIENTS = 158;
	/// <summary>Identifier object type for type Village_Invite. </summary>
	public const int VILLAGE_INVITE = 159;
	/// <summary>Identifier object type for type Asset_Package. </summary>
	public const int ASSET_PACKAGE = 160;
	/// <summary>Identifier object type for type Canned_Message. </summary>
	public const int CANNED_MESSAGE = 161;
	/// <summary>Identifier object type for type Player_Attachment_Object. </summary>
	public const int PLAYER_ATTACHMENT_OBJECT = 162;
	/// <summary>Identifier object type for type Craftable_Type. </summary>
	public const int CRAFTABLE_TYPE = 163;
	/// <summary>Identifier object type for type Friendship_Point. </summary>
	public const int FRIENDSHIP_POINT = 164;
	/// <summary>Identifier object type for type Award_Rule_Rule_Set_Map. </summary>
	public const int AWARD_RULE_RULE_SET_MAP = 165;
	/// <summary>Identifier object type for type Game_Item. </summary>
	public const int GAME_ITEM = 166;
	/// <summary>Identifier object type for type Default_Maze_Item. </summary>
	public const int DEFAULT_MAZE_ITEM = 167;
	/// <summary>Identifier object type for type Geographical_Location. </summary>
	public const int GEOGRAPHICAL_LOCATION = 168;
	/// <summary>Identifier object type for type Canned_Message_Category. </summary>
	public const int CANNED_MESSAGE_CATEGORY = 169;
	/// <summary>Identifier object type for type Npc_Item. </summary>
	public const int NPC_ITEM = 170;
	/// <summary>Identifier object type for type Quest_Item. </summary>
	public const int QUEST_ITEM = 171;
	/// <summary>Identifier object type for type Player_Item_Interaction. </summary>
	public const int PLAYER_ITEM_INTERACTION = 172;
	/// <summary>Identifier object type for type Award_Rule_Award_Set_Map. </summary>
	public const int AWARD_RULE_AWARD_SET_MAP = 173;
	/// <summary>Identifier object type for type Verb. </summary>
	public const int VERB = 174;
	/// <summary>Identifier object type for type Action. </summary>
	public const int ACTION = 175;
	/// <summary>Identifier object type for type Membership_Subscription. </summary>
	public const int MEMBERSHIP_SUBSCRIPTION = 176;
	/// <summary>Identifier object type for type Bad_Word. </summary>
	public const int BAD_WORD = 177;
	/// <summary>Identifier object type for type White_Word. </summary>
	public const int WHITE_WORD = 178;
	/// <summary>Identifier object type for type View. </summary>
	public const int VIEW = 179;
	/// <summary>Identifier object type for type System_Notification. </summary>
	public const int SYSTEM_NOTIFICATION = 180;
	/// <summary>Identifier object type for type System_Message. </summary>
	public const int SYSTEM_MESSAGE = 181;
	/// <summary>Identifier object type for type Stateful_Instance. </summary>
	public const int STATEFUL_INSTANCE = 182;
	/// <summary>Identifier object type for type Player_External_Site. </summary>
	public const int PLAYER_EXTERNAL_SITE = 183;
	/// <summary>Identifier object type for type Ruled_Object_Instance. </summary>
	public const int RULED_OBJECT_INSTANCE = 184;
	/// <summary>Identifier object type for type Subscription_Rule. </summary>
	public const int SUBSCRIPTION_RULE = 185;
	/// <summary>Identifier object type for type Player_Voted. </summary>
	public const int PLAYER_VOTED = 186;
	/// <summary>Identifier object type for type Composed_Item. </summary>
	public const int COMPOSED_ITEM = 187;
	/// <summary>Identifier object type for type Mime_Types. </summary>
	public const int MIME_TYPES = 188;
	/// <summary>Identifier object type for type Synchronized_Object. </summary>
	public const int SYNCHRONIZED_OBJECT = 189;
	/// <summary>Identifier object type for type Player_Experience_Level. </summary>
	public const int PLAYER_EXPERIENCE_LEVEL = 190;
	/// <summary>Identifier object type for type Zone_Instance. </summary>
	public const int ZONE_INSTANCE = 191;
	/// <summary>Identifier object type for type Player_Wallet_Purchase_Agreement. </summary>
	public const int PLAYER_WALLET_PURCHASE_AGREEMENT = 192;
	/// <summary>Identifier object type for type Player_Wallet_Purchase_Order. </summary>
	public const int PLAYER_WALLET_PURCHASE_ORDER = 193;
	/// <summary>Identifier object type for type Vote_Type. </summary>
	public const int VOTE_TYPE = 194;

}
