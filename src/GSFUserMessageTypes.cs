/// <summary>
/// Assigns fixed numbers to two separate sets: three byte-valued family codes running from 10 to
/// 12, and int-valued user message type codes counting up from 1 to 573, one apart, with a few
/// values skipped. Each set ends with a MAX_ constant equal to its largest value. Every field is
/// const, so C# copies the number into any code that reads it at compile time, and a changed value
/// only reaches that code once it is rebuilt. The two sets overlap (10, 11 and 12 are both family
/// codes and type codes), so a bare number does not say which set it belongs to.
/// </summary>
public class GSFUserMessageTypes
{
  /// <summary>
  /// The family codes start at 10, not 0 or 1, and no constant in this class names 0 through 9 as a
  /// family. MF_CRISP is a byte, so any value assigned here must stay within 0 to 255.
  /// </summary>
  public const byte MF_CRISP = 10;
  public const byte MF_SYNCHRONOUS_API = 11;
  public const byte MF_AGENT = 12;
  /// <summary>
  /// MAX_FAMILY repeats MF_AGENT's value 12, so the valid family range here is 10 to 12 inclusive,
  /// three codes in all. A new family given 13 would fall outside this bound unless MAX_FAMILY is
  /// raised with it. Because MAX_FAMILY and MF_AGENT share a value, a C# switch cannot use both as
  /// case labels, since duplicate case values do not compile.
  /// </summary>
  public const byte MAX_FAMILY = 12;
  /// <summary>
  /// Type codes start at 1, and no constant here is 0, so a zero or default int matches no named
  /// type. These are plain int constants, not an enum, so the compiler accepts any int where one is
  /// expected and cannot flag a wrong or out-of-range code.
  /// </summary>
  public const int GET_AVATARS = 1;
  public const int CLAIM_GIFT = 2;
  public const int REGISTER_PLAYER = 3;
  public const int GET_PLAYER_MAZES = 4;
  public const int START_MAZE_EDIT = 5;
  public const int GET_PLAYER_MAZE = 6;
  public const int GET_COMMUNITY_MAZE = 7;
  public const int END_MAZE_EDIT = 8;
  public const int DELETE_MAZE = 9;
  /// <summary>
  /// GET_DYNAMIC_SURPRISE is 10, the same number as MF_CRISP. The same holds for GET_ZONE_MAZES and
  /// MF_SYNCHRONOUS_API at 11, and for GET_COMMUNITY_MAZES and MF_AGENT at 12. Comparing a family
  /// code against a type code therefore gives false matches for these values.
  /// </summary>
  public const int GET_DYNAMIC_SURPRISE = 10;
  public const int GET_ZONE_MAZES = 11;
  public const int GET_COMMUNITY_MAZES = 12;
  public const int GET_QUEST_MAZES = 13;
  public const int PUBLISH_MAZE = 14;
  /// <summary>
  /// LOGIN is 15, RELOGIN is 26, LOGOUT is 19 and LOGOUT_SESSION is 217. These related names are
  /// not grouped by number, so nearby values say nothing about related meaning.
  /// </summary>
  public const int LOGIN = 15;
  public const int GET_PLAYER_NPCS = 16;
  public const int CHECK_USERNAME = 17;
  public const int REGISTER_FCSS_CODE = 18;
  public const int LOGOUT = 19;
  public const int GET_INVENTORY_OBJECTS = 20;
  public const int GET_BUILD_OBJECTS = 21;
  public const int GET_COLLECTION_OBJECTS = 22;
  /// <summary>
  /// UPDATE_AVATAR_NAME (23) and UPDATE_AVATAR_NAME_FOR_REGISTRATION (336) are separate codes with
  /// separate numbers. Picking the wrong one still compiles and yields the other value.
  /// </summary>
  public const int UPDATE_AVATAR_NAME = 23;
  public const int SEARCH_VILLAGES = 24;
  public const int MOVE_VILLAGE = 25;
  public const int RELOGIN = 26;
  public const int INIT_LOCATION = 27;
  /// <summary>
  /// This name spells LANG_LOCALE with an underscore, while UPDATE_LANGLOCALE at 160 has none. A
  /// text search for one spelling will not find the other.
  /// </summary>
  public const int GET_LANG_LOCALE = 28;
  public const int ENTER_BUILDING = 29;
  public const int BUY_ITEM = 30;
  public const int GET_SHOPPING_ITEMS = 31;
  public const int LIST_SHOPPING_CATEGORIES = 32;
  public const int GET_FRIEND_LIST = 33;
  public const int REMOVE_FRIEND = 34;
  public const int MANAGE_FRIEND_REQUEST = 35;
  public const int GET_BLOCKED_PLAYERS = 36;
  public const int MANAGE_BLOCK_PLAYER = 37;
  public const int ADD_FRIEND = 38;
  public const int UNPUBLISH_MAZE = 39;
  public const int GET_RANDOM_WORLD_NAME = 40;
  public const int GET_ONLINE_STATUS = 41;
  public const int MANAGE_TEST_PLAYER = 42;
  public const int UPDATE_QUEST_ITEM = 43;
  public const int PLACE_MAZE_ITEM = 44;
  public const int REMOVE_MAZE_ITEM = 45;
  public const int GET_PLAYER_MAZE_THUMBNAILS = 46;
  public const int GET_PLAYER_MAZE_THUMBNAIL = 47;
  public const int UPDATE_PLAYER_MAZE_THUMBNAIL = 48;
  public const int GET_COMMUNITY_MAZE_THUMBNAILS = 49;
  public const int ACCEPT_QUEST = 50;
  public const int COMPLETE_QUEST = 51;
  public const int ADD_QUEST_ITEM = 52;
  public const int END_GAME = 53;
  public const int GET_PLAYER_DYNAMIC_SURPRISES = 54;
  public const int CLAIM_DYNAMIC_SURPRISE = 55;
  public const int GET_NOTIFICATIONS = 56;
  public const int GET_NOTIFICATION_BY_PLAYER_NOTIFICATION_ID = 57;
  public const int GET_NOTIFICATION_BY_PLAYER_ID = 58;
  public const int UPDATE_NOTIFICATION = 59;
  public const int GET_PLAYER_MAZE_RATING = 60;
  public const int GET_PLAYER_MAZE_RATINGS = 61;
  public const int GET_SYSTEM_MAZE_RATING = 62;
  public const int RATE_PLAYER_MAZE = 63;
  public const int GET_NOTIFICATION_OPTIONS = 64;
  public const int UPDATE_NOTIFICATION_OPTION = 65;
  public const int CLEAR_NOTIFICATIONS = 66;
  public const int GET_HOME_MAZE = 67;
  public const int UPDATE_HOME_MAZE = 68;
  public const int GET_NOTIFICATION_CATEGORIES = 69;
  public const int GET_NOTIFICATION_OPTION_BY_CATEGORY = 70;
  public const int ACKNOWLEDGE_NOTIFICATION = 71;
  public const int GET_NOTIFICATION_OPTION_BY_PLAYER_NOTIFICATION_OPTION_ID = 72;
  public const int GET_NOTIFICATION_CATEGORY = 73;
  public const int CLEAR_NOTIFICATIONS_BY_PLAYER_ID = 74;
  public const int SET_NOTIFICATION_OPTIONS = 75;
  public const int GET_CMS_COLLECTION_ITEMS = 76;
  public const int ADD_COLLECTION_ITEM = 77;
  public const int DROP_COLLECTION_ITEM = 78;
  public const int RESET_COLLECTION = 79;
  public const int APPROVE_MAZE_PUBLISHING = 80;
  public const int UPDATE_FRIEND_COMMENT = 81;
  public const int GET_ACTIVE_FRIEND_LIST = 82;
  public const int GET_FRIEND_REQUESTS = 83;
  public const int GET_FRIEND_BY_FRIEND_PLAYER_ID = 84;
  public const int FIND_FRIEND_BY_PLAYER_FRIEND_ID = 85;
  public const int GET_QUEST_TYPES = 86;
  public const int DELETE_FRIEND_BY_PLAYER_FRIEND_ID = 87;
  public const int SEND_PRIVATE_CHAT_GROUP_INVITE = 88;
  public const int SEND_MESSAGE = 89;
  public const int GET_CMS_ITEMCATEGORY_IDS = 90;
  public const int GET_CMS_ITEMCATEGORY_BY_ID = 91;
  public const int GET_PLAYER_MAZE_PLAY = 92;
  public const int CONSUME_INVENTORY_ITEM = 93;
  public const int MOVE_INVENTORY_ITEM = 94;
  public const int SWAP_INVENTORY_ITEMS = 95;
  public const int REDEEM_FEATURE_CODE = 96;
  public const int GET_MAZE_ITEMS = 97;
  public const int GET_YARD_ITEMS = 98;
  public const int PLACE_YARD_ITEM = 99;
  public const int REMOVE_YARD_ITEM = 100;
  public const int GET_SYSTEM_MAZE_PLAY = 101;
  public const int GET_AVATAR_ITEMS = 102;
  public const int GET_OUTFIT_ITEMS = 103;
  public const int START_PRIVATE_CHAT_GROUP = 104;
  public const int ACCEPT_PRIVATE_CHAT_GROUP_INVITE = 105;
  public const int LEAVE_PRIVATE_GROUP = 106;
  public const int GET_CHAT_CHANNEL_TYPES = 107;
  public const int START_MAZE_PLAY = 108;
  public const int END_MAZE_PLAY = 109;
  public const int DRESS_AVATAR = 110;
  public const int GET_OUTFITS = 111;
  public const int START_QUEST = 112;
  /// <summary>
  /// HEARTBEAT is 113. Like every type code here, it is only a number, and nothing in this class
  /// ties it to a payload or a reply.
  /// </summary>
  public const int HEARTBEAT = 113;
  public const int GET_FRIEND_ACCOUNTS_BY_BIRTHDAY = 114;
  public const int GET_PRIVATE_CHAT_GROUP_MEMBERS = 115;
  public const int REJOIN_PRIVATE_CHAT_GROUP = 116;
  public const int ADD_PLAYER_INFRACTION = 117;
  public const int GET_PLAYER_CHAT_HISTORY = 118;
  public const int GET_QUEST_ITEMS = 119;
  public const int START_GAME = 120;
  public const int GET_MAZE_SETS = 121;
  public const int DECLINE_PRIVATE_CHAT_GROUP_INVITE = 122;
  public const int GET_MAZE_SET = 123;
  public const int FIND_PRIVATE_CHAT_GROUP_MEMBER = 124;
  public const int FIND_PRIVATE_CHAT_GROUP_ID = 125;
  public const int COMPLETE_DAILY_ACTIVITY = 126;
  public const int GET_QUEST_BY_ID = 127;
  public const int GET_WEEKLY_AWARD_STATUS = 128;
  public const int GET_PLAYER_WEEKLY_AWARD_HISTORY = 129;
  public const int GET_WEEKLY_AWARD_STATUS_BY_PLAYER_WEEKLY_AWARD_ID = 130;
  public const int GET_SLOTS = 131;
  public const int GET_GAMES = 132;
  public const int GET_QUESTS = 133;
  public const int GET_DAILY_AWARD_STATUS = 134;
  public const int UPDATE_PLAYER_ACTIVE_AVATAR = 135;
  public const int GET_SITE_FRAME = 136;
  public const int GET_CMS_ITEMCATEGORIES = 137;
  public const int NEXT_CAPTCHA = 138;
  public const int CHECK_CAPTCHA = 139;
  public const int GET_PLAYER_GIFTS = 140;
  public const int UPDATE_HOME_THEME = 141;
  public const int GET_HOME_THEMES = 142;
  public const int GET_PLAYER_HOME_THEMES = 143;
  public const int REJECT_QUEST = 144;
  public const int GET_PLAYER_RECEIVED_GIFTS = 145;
  public const int MANAGE_GIFT_REQUEST = 146;
  public const int GET_ANNOUNCEMENTS = 147;
  public const int GET_ANNOUNCEMENT = 148;
  public const int GET_ACHIEVEMENT_BY_ID = 149;
  public const int GET_ACHIEVEMENTS = 150;
  public const int GET_ADOPTION_OBJECTS_BY_AVATAR = 151;
  public const int GET_OBJECT_IDS_BY_ADOPTION_NUMBER = 152;
  public const int FIND_GIFT_BY_PLAYER_GIFT_ID = 153;
  public const int GET_ZONES = 154;
  public const int LIST_STORE_CATEGORIES = 155;
  public const int LIST_STORE_INVENTORY = 156;
  public const int LIST_STORES = 157;
  public const int PURCHASE_ITEMS = 158;
  public const int COMPLETE_TUTORIAL = 159;
  public const int UPDATE_LANGLOCALE = 160;
  public const int UPDATE_PLAYER_NAME = 161;
  public const int GET_PLAYER_ACHIEVEMENTS = 162;
  public const int GET_SHARDS = 163;
  public const int GET_CRAFTABLE_ITEMS = 164;
  public const int GET_CRAFTABLE_ITEM_BY_ID = 165;
  public const int PAUSE_NPC = 166;
  public const int RESUME_NPC = 167;
  public const int GET_PLAYER_QUESTS = 168;
  public const int NPC_INTERACTION = 169;
  public const int CRAFT_ITEM_BY_CRAFTABLE_ITEM_ID = 170;
  public const int GET_NPC_RELATIONSHIPS = 171;
  public const int CRAFT_ITEM_BY_ITEMS = 172;
  public const int GET_NPCS = 173;
  public const int DRESS_AVATAR_ITEMS = 174;
  public const int LOCK_HOME = 175;
  public const int UNDRESS_AVATAR = 176;
  public const int GET_MAZE_PIECES_BY_PLAYER_MAZE_ID = 177;
  public const int GET_STORE_THEMES = 178;
  public const int GET_ASSETS_BY_OIDS = 179;
  public const int GET_CURRENCIES = 180;
  public const int ADD_OUTFIT_ITEMS = 181;
  public const int ADD_OUTFIT = 182;
  public const int REMOVE_OUTFIT_ITEMS = 183;
  public const int REMOVE_OUTFIT = 184;
  public const int REPLACE_OUTFIT_ITEMS = 185;
  public const int SET_CURRENT_OUTFIT = 186;
  public const int GET_FRIEND_AVATARS = 187;
  public const int GET_PLAYER_QUESTS_BY_QUEST_IDS = 188;
  public const int GET_PLAYER_GAMES_BY_ZONE = 189;
  public const int GET_HOME_INVITATIONS = 190;
  public const int MANAGE_HOME_INVITATIONS = 191;
  public const int FIND_PLAYER_BY_NICKNAME = 192;
  public const int GET_PLAYER_AVATARS_BY_BIRTHDAY = 193;
  public const int SEND_QUEST_INVITE = 194;
  public const int GET_HOSTED_QUESTS = 195;
  public const int GET_INVITED_QUESTS = 196;
  public const int GET_PLAYERS_IN_QUEST = 197;
  public const int REMOVE_QUEST_INVITE = 198;
  public const int ACCEPT_QUEST_INVITE = 199;
  public const int DECLINE_QUEST_INVITE = 200;
  public const int GET_PLAYER_RECEIVED_QUEST_INVITE = 201;
  public const int GET_PLAYER_QUEST_INVITE = 202;
  /// <summary>
  /// The sequence jumps from 202 (GET_PLAYER_QUEST_INVITE) to 204. No constant in this class has
  /// the value 203, so 203 maps to no name.
  /// </summary>
  public const int CLEANUP_PLAYER_MAZES = 204;
  public const int GET_PLAYER_STATS = 205;
  public const int LIST_STORE_INVENTORY_ITEMS = 206;
  /// <summary>
  /// GET_OTHER_PLAYER_DETAILS is 207. Its variants GET_OTHER_PLAYER_DETAILS_LIST (445) and
  /// GET_OTHER_PLAYER_DETAILS_TEMPLATE (535) are distinct codes, so each name gives a different
  /// number.
  /// </summary>
  public const int GET_OTHER_PLAYER_DETAILS = 207;
  public const int GET_TEST_PLAYERS = 208;
  public const int GET_STATS_TYPE = 209;
  public const int TEST_INVENTORY_UPDATES = 210;
  public const int TEST_INVENTORY_REMOVALS = 211;
  public const int SET_PLAYER_GIFT_STATUS = 212;
  public const int GET_REQUIRED_EXPERIENCE = 213;
  public const int GET_QUEST_BY_PARENT_ID = 214;
  public const int UPDATE_ONLINE_STATUS = 215;
  public const int CHANGE_STORE_ITEM_STOCK = 216;
  public const int LOGOUT_SESSION = 217;
  public const int ABANDON_QUEST = 218;
  public const int GET_AWARD_SETS = 219;
  public const int UPDATE_ARM = 220;
  public const int UPDATE_RULED_OBJECT = 221;
  public const int UPDATE_RULE = 222;
  public const int ADD_AWARD = 223;
  public const int UPDATE_AWARD = 224;
  public const int UPDATE_STATE_OBJECT = 225;
  public const int GET_STATE_OBJECTS = 226;
  public const int GET_AWARD_BY_ID = 227;
  public const int GET_RULE_BY_ID = 228;
  public const int GET_RULED_OBJECT_BY_HIERARCHY = 229;
  public const int ADD_STATE_OBJECT = 230;
  public const int ADD_RULE = 231;
  public const int ADD_ARM = 232;
  public const int GET_ARM_BY_AWARD = 233;
  public const int GET_ARM_BY_RULE = 234;
  public const int GET_ARM_BY_STATE_OBJECT = 235;
  public const int GET_AWARD_BY_ARM = 236;
  public const int GET_RULE_BY_ARM = 237;
  public const int GET_STATE_OBJECT_BY_ARM = 238;
  public const int OBJECT_INFO_ROWS = 239;
  public const int ASSIGN_RULED_SET_TO_RULED_OBJECT = 240;
  public const int ADD_RULED_OBJECT = 241;
  public const int GET_RULE_SETS = 242;
  public const int SAVE_OBJECT_ATTRIBUTES = 243;
  public const int GET_OBJECT_TYPES = 244;
  public const int GET_CMS_NOTIFICATIONS = 245;
  public const int JOIN_QUEST = 246;
  public const int GET_ALL_OPERATORS = 247;
  public const int GET_ONLINE_STATUSES = 248;
  /// <summary>
  /// The CSTOOL marker is a prefix here but a suffix on REMOVE_FRIEND_CSTOOL (250) and most later
  /// names, and it is written CS_TOOL at 349, 353, 355, 509 and 513. Searches for these entries
  /// need all three forms.
  /// </summary>
  public const int CSTOOL_GET_FULL_ACCOUNT_INFORMATION = 249;
  public const int REMOVE_FRIEND_CSTOOL = 250;
  public const int UPDATE_YARD = 251;
  public const int UPDATE_CHAT_AVAILABILITY = 252;
  public const int GET_FRIEND_LIST_CSTOOL = 253;
  public const int CREATE_OR_UPDATE_CURRENCY_CSTOOL = 254;
  /// <summary>
  /// GET_ALL_RULES is 255, the largest value a byte can hold. Every type code up to this point
  /// would fit in a byte, as the family codes do.
  /// </summary>
  public const int GET_ALL_RULES = 255;
  /// <summary>
  /// GET_ALL_RULED_OBJECT is 256, the first type code that does not fit in a byte. A byte can hold
  /// only 0 to 255, so casting 256 to byte wraps it to 0. This is why type codes are int while
  /// family codes are byte.
  /// </summary>
  public const int GET_ALL_RULED_OBJECT = 256;
  public const int GET_ALL_AWARDS = 257;
  public const int DELETE_RULE = 258;
  public const int DELETE_RULED_OBJECT = 259;
  public const int DELETE_AWARD = 260;
  public const int GET_FULL_RULE_BY_ID = 261;
  public const int GET_RULED_OBJECT_BY_ID = 262;
  public const int GET_CURRENCY_CSTOOL = 263;
  public const int GET_ENERGY_LEVEL_CSTOOL = 264;
  public const int GET_USER_LEVEL_CSTOOL = 265;
  public const int GET_USER_XP_CSTOOL = 266;
  public const int GET_USER_NPC_RELATIONSHIP_LEVEL = 267;
  public const int CREATE_OR_UPDATE_ENERGY_LEVEL_CSTOOL = 268;
  public const int CREATE_OR_UPDATE_USER_LEVEL_CSTOOL = 269;
  public const int CREATE_OR_UPDATE_USER_XP_CSTOOL = 270;
  public const int CREATE_OR_UPDATE_USER_NPC_RELATIONSHIP_LEVEL = 271;
  public const int GET_FULL_RULED_OBJECT_BY_ID = 272;
  public const int GET_FULL_AWARD_BY_ID = 273;
  /// <summary>
  /// DELETE_ASAM and DELETE_RSRM are 274 and 275. Their paired entries DELETE_RULE_FROM_RSRM (290),
  /// DELETE_AWARD_FROM_ASAM (291), ADD_RULES_TO_RSRM (293) and ADD_AWARDS_TO_ASAM (294) have
  /// separate codes. Each name must be chosen exactly.
  /// </summary>
  public const int DELETE_ASAM = 274;
  public const int DELETE_RSRM = 275;
  public const int GET_FORMULA_BY_TYPE = 276;
  public const int ADD_BUG_REPORT = 277;
  public const int FIND_PLAYER_ACCOUNT_CSTOOL = 278;
  public const int FIND_NPCS_CSTOOL = 279;
  public const int FIND_AVATAR_BY_SKU_CSTOOL = 280;
  public const int REGISTER_AVATAR_CSTOOL = 281;
  public const int GET_ALL_CATEGORIES = 282;
  public const int UNREGISTER_TEST_PLAYERS = 283;
  public const int GET_ALL_ATTRIBUTES = 284;
  public const int UPDATE_STORE_ITEM_NOTIFY = 285;
  public const int GET_ALL_ATTRIBUTES_BY_CATEGORY = 286;
  public const int ADD_OBJECT_ATTRIBUTES = 287;
  public const int UPDATE_OBJECT_ATTRIBUTES = 288;
  public const int GET_ARM_BY_ID = 289;
  public const int DELETE_RULE_FROM_RSRM = 290;
  public const int DELETE_AWARD_FROM_ASAM = 291;
  public const int GET_ALL_ARM = 292;
  public const int ADD_RULES_TO_RSRM = 293;
  public const int ADD_AWARDS_TO_ASAM = 294;
  public const int GET_NPC_WITH_MOST_RELATIONSHIP = 295;
  /// <summary>
  /// STATE_OBJECT_ARM is 296. It sits apart from the GET_*_BY_ARM and GET_ARM_BY_* codes at 233 to
  /// 238, so related ARM codes do not form one contiguous block.
  /// </summary>
  public const int STATE_OBJECT_ARM = 296;
  public const int GET_STORE_ITEMS = 297;
  public const int MANAGE_CRISP_ACTION = 298;
  public const int GET_CRISP_ACTIONS = 299;
  public const int SEARCH_ITEMS = 300;
  public const int ADD_ITEMS_TO_PLAYER = 301;
  public const int ADD_TO_PLAYER_STAT = 302;
  public const int RESEND_REG_CONF_KEY = 303;
  public const int ACKNOWLEDGE_CONF_KEY = 304;
  public const int GET_CMS_MISSIONS = 305;
  public const int GET_RULE_INFO = 306;
  public const int GET_PLAYER_QUESTS_CSTOOL = 307;
  public const int START_TASK_CSTOOL = 308;
  public const int GET_OTHER_PLAYER_NPC_RELATIONSHIPS = 309;
  public const int GET_BUY_BACK_STORE_ITEMS = 310;
  public const int UPDATE_CHAT_AVAILABILITY_FOR_PLAYER_CSTOOL = 311;
  public const int GET_CHAT_AVAILABILITY_CSTOOL = 312;
  public const int GET_STORE_ITEMS_FOR_ITEMS = 313;
  public const int PURCHASE_QUEST = 314;
  public const int GET_CMS_EVENTS = 315;
  public const int ADD_EVENT = 316;
  public const int REQUEST_EVENT = 317;
  public const int GET_PENDING_EVENTS = 318;
  public const int ACCEPT_EVENT = 319;
  public const int REJECT_EVENT = 320;
  public const int SAVE_PLAYER_SETTINGS = 321;
  public const int LOAD_PLAYER_SETTINGS = 322;
  public const int GET_RULED_OBJECT_BY_OBJECT_ID = 323;
  public const int SUGGEST_FRIENDS = 324;
  public const int SEARCH_USERS = 325;
  public const int CSTOOL_UNLOCK_PLAYER_ACCOUNT = 326;
  public const int GET_TIERS = 327;
  public const int GET_DEBUG_QUESTS = 328;
  public const int GET_NPCS_WITH_QUEST_OFFER = 329;
  /// <summary>
  /// REGISTER_AVATAR_FOR_REGISTRATION (335) and the next name both end in FOR_REGISTRATION. They
  /// are distinct from REGISTER_AVATAR_CSTOOL (281) and UPDATE_AVATAR_NAME (23).
  /// </summary>
  public const int CREATE_PLAYER_MISSION = 330;
  public const int GET_PLAYER_MISSION_DETAIL = 331;
  public const int GET_PLAYER_MISSIONS = 332;
  public const int DELETE_ITEM_FROM_PLAYER = 333;
  public const int DEBUG_CREATE_QUEST = 334;
  public const int REGISTER_AVATAR_FOR_REGISTRATION = 335;
  public const int UPDATE_AVATAR_NAME_FOR_REGISTRATION = 336;
  public const int ENTER_STORE = 337;
  public const int EXIT_STORE = 338;
  public const int GET_ALL_QUESTS = 339;
  public const int GET_ITEMS_BY_CATEGORY = 340;
  public const int GET_ITEM_CATEGORIES_CSTOOL = 341;
  public const int GET_ALL_ZONES = 342;
  public const int GET_ALL_NPCS = 343;
  public const int GET_ALL_STORE_ITEMS = 344;
  public const int UPDATE_PLAYER_EMAIL = 345;
  public const int ADD_USER_STORE_ITEM = 346;
  public const int ALLOCATE_PLAYER_VILLAGE = 347;
  public const int SEARCH_USER_STORE_ITEMS = 348;
  public const int UPDATE_CRISP_AVAILABILITY_CS_TOOL = 349;
  public const int GET_ALL_VILLAGES = 350;
  public const int UPDATE_USER_STORE_ITEM = 351;
  public const int REMOVE_USER_STORE_ITEM = 352;
  public const int GET_CRISP_AVAILABILITY_CS_TOOL = 353;
  public const int GET_PLAYER_CRISP_DATA = 354;
  public const int UPDATE_CHAT_BLOCKED_BY_PARENT_CS_TOOL = 355;
  public const int UPDATE_CHAT_BLOCKED_BY_PARENT = 356;
  public const int GET_PLAYER_WORLDNAME_BY_GASID = 357;
  public const int GET_CALLAREL_INVALID_CODE_STATUS = 358;
  public const int GET_CRISP_ACTIONS_FOR_NONLOGGED_INSESSION = 359;
  public const int GET_PLAYER_CONTAINER_BY_PLAYER = 360;
  public const int GET_PLAYER_CONTAINER_TYPE = 361;
  public const int GET_WEB_CONTENT = 362;
  public const int LIST_ITEM_BY_PLAYER = 363;
  public const int LIST_ITEM_BY_CONTAINER = 364;
  public const int GET_WEB_CONTENT_BY_PTAG = 365;
  public const int GET_EULA = 366;
  public const int GET_PLAYER_ACCOUNT_BY_GASID = 367;
  public const int GET_PLAYER_ID_BY_GASID = 368;
  public const int LIST_VILLAGE_PLOTS = 369;
  public const int SEND_VILLAGE_INVITE = 370;
  public const int ACCEPT_VILLAGE_INVITE = 371;
  public const int REJECT_VILLAGE_INVITE = 372;
  public const int REPORT_ABUSE = 373;
  public const int GET_ABUSE_REPORTS = 374;
  public const int GET_ABUSE_REPORTS_BY_PLAYER = 375;
  public const int UPDATE_ABUSE_REPORT = 376;
  public const int PURCHASE_USER_STORE_ITEMS = 377;
  public const int DECORATE_USER_STORE = 378;
  public const int REDEEM_USER_STORE_SALES = 379;
  public const int GET_RULE_INSTANCE_INFO = 380;
  public const int ACCEPT_EULA = 381;
  public const int ADD_PLAYER_LIKE = 382;
  public const int REMOVE_PLAYER_LIKE = 383;
  public const int LIST_TOP_LIKES = 384;
  public const int UNDECORATE_USER_STORE = 385;
  public const int USER_STORE_INFO = 386;
  public const int ADD_AWARD_TO_AWARD_QUEUE = 387;
  public const int REGISTRATION_RECORD = 388;
  public const int GET_OBJECT_FROM_SKU = 389;
  public const int GET_INFRACTION_TYPES = 390;
  public const int GET_ALL_CMS_MISSIONS = 391;
  public const int CHECK_EMAIL_AVAILABILITY = 392;
  public const int ADD_BOOKMARK = 393;
  public const int REMOVE_BOOKMARK = 394;
  public const int LIST_BOOKMARKS = 395;
  public const int LIST_LIMITS = 396;
  public const int LIST_VILLAGE_USERS = 397;
  public const int GET_DAILY_AWARDS = 398;
  public const int LIST_PLAYER_LIKES = 399;
  public const int VILLAGE_INFO = 400;
  public const int DECORATED_USER_STORE_ITEMS = 401;
  public const int LIST_BOOKMARK_OBJECT_TYPES = 402;
  public const int LINK_FACEBOOK_ACCOUNT = 403;
  public const int UNLINK_FACEBOOK_ACCOUNT = 404;
  public const int LIST_FRIEND_FACEBOOK_IDS = 405;
  public const int LIST_PLAYER_ACCOUNTS_BY_FACEBOOK_IDS = 406;
  public const int GET_ALL_USER_STORE_ITEMS = 407;
  public const int ADD_QUEST_ITEM_NOTIFY = 408;
  public const int SET_PLAYER_FINDABLE = 409;
  public const int GET_PLAYER_CHAT_RECEIVED_HISTORY = 410;
  public const int GET_ALL_STORE_THEMES = 411;
  public const int SELL_ITEM = 412;
  public const int GET_ALL_BUILDINGS = 413;
  public const int GET_ALL_ITEMCATEGORIES = 414;
  public const int PLANT_PLAYER_ITEM = 415;
  public const int GET_FEATURED_ITEMS = 416;
  public const int GET_NPC_RELATIONSHIP_LEVELS = 417;
  public const int SAVE_GAME_STATE = 418;
  public const int LIST_SAVED_GAMES = 419;
  public const int LOAD_GAME = 420;
  public const int SEND_GAME = 421;
  public const int ACCEPT_GAME = 422;
  public const int REJECT_GAME = 423;
  /// <summary>
  /// The numbers jump from 423 (REJECT_GAME) to 427. No constant in this class has the value 424,
  /// 425 or 426.
  /// </summary>
  public const int CMS_GET_GAME_STATE = 427;
  public const int GET_ALL_FEATURED_ITEMS = 428;
  public const int MANAGE_NPC_FRIEND_REQUEST = 429;
  public const int PLACE_VILLAGE_ITEM = 430;
  public const int GET_CMS_VILLAGE_ROLES = 431;
  public const int SEND_EMAIL_MESSAGE = 432;
  public const int LIST_INBOX_MESSAGES = 433;
  public const int GET_INBOX_MESSAGE = 434;
  public const int MARK_INBOX_MESSAGE = 435;
  public const int GET_RULE_COUNT = 436;
  public const int LIST_SENT_MESSAGES = 437;
  public const int GET_VILLAGE_ROLES = 438;
  public const int ASSIGN_VILLAGE_ROLE = 439;
  public const int GET_CMS_VILLAGE_TEMPLATES_LOCKED = 440;
  /// <summary>
  /// CONFIRM_FINDABLE is 441, SET_PLAYER_FINDABLE is 409 and LIST_FINDABLE_PLAYERS is 455. Codes
  /// that share a word in their names are spread across the range rather than kept together.
  /// </summary>
  public const int CONFIRM_FINDABLE = 441;
  public const int CREATE_PRIVATE_VILLAGE = 442;
  public const int GET_RULE_INFO_LIST = 443;
  public const int GET_RULE_INSTANCE_INFO_LIST = 444;
  public const int GET_OTHER_PLAYER_DETAILS_LIST = 445;
  public const int ATTACH_ITEMS = 446;
  public const int DETACH_ITEMS = 447;
  public const int ADD_AVATAR_CSTOOL = 448;
  public const int KICK_OUT = 449;
  public const int HARVEST_PLAYER_ITEM = 450;
  public const int GET_NPC_GIFTS = 451;
  public const int REMOVE_VILLAGE_ITEM = 452;
  public const int LIST_VILLAGE_ITEMS = 453;
  public const int GET_CMS_VILLAGE_TEMPLATES_UNLOCKED = 454;
  public const int LIST_FINDABLE_PLAYERS = 455;
  public const int GET_ALL_CRAFTABLE_ITEMS = 456;
  public const int LIST_CMS_MESSAGES = 457;
  public const int GET_CMS_MESSAGE = 458;
  public const int GET_FRIENDSHIP_REQUEST_COUNTS = 459;
  public const int GET_NPC_INTERACTIONS = 460;
  public const int GET_CRAFTABLE_TYPES = 461;
  /// <summary>
  /// Names ending in NOTIFY are scattered: 285, 408, 462, 467, 510, 514, 515, 516, 520, 521 and
  /// 537. Finding them all requires a search by name, since no range of values holds them.
  /// </summary>
  public const int VILLAGE_INVITE_STATUS_NOTIFY = 462;
  public const int FIND_NPCS_BY_NAME = 463;
  public const int CHANGE_PASSWORD = 464;
  public const int FORGOT_PASSWORD = 465;
  public const int SET_PASSWORD = 466;
  public const int ACCEPT_EVENT_NOTIFY = 467;
  public const int LIST_QUEST_SPAWN_IDS = 468;
  public const int GET_RULE_INSTANCE_INFO_FOR_UI = 469;
  public const int GET_RULE_INFO_LIST_FOR_UI = 470;
  public const int SEND_TEST_MESSAGE = 471;
  public const int SAVE_AVATAR_IMAGE = 472;
  public const int GET_AVATAR_IMAGES = 473;
  public const int GET_OBJECTS_LOCK_INFO = 474;
  public const int GET_RULE_TEMPLATE_ID_FOR_UI = 475;
  public const int CRAFT_ITEMS_BY_CRAFTABLE_ITEM_IDS = 476;
  public const int GET_ALL_GAMES = 477;
  public const int UPDATE_GENDER_AND_LOCATION = 478;
  public const int GET_GEOGRAPHICAL_LOCATIONS = 479;
  public const int GET_CANNED_MESSAGE_CATEGORIES = 480;
  public const int PRE_FILTER_NAME_CHECK_AVAILABILITY = 481;
  public const int CRAFT_BRACELET = 482;
  public const int GET_NPC_ITEMS = 483;
  public const int ITEM_INTERACTION = 484;
  public const int CREATE_QUEST_GAME = 485;
  public const int ENTER_MAZE = 486;
  public const int REMOVE_AND_DETACH_MAZE_ITEM = 487;
  public const int ATTACH_AND_PLACE_ITEM = 488;
  public const int START_CRAFTING_BRACELET = 489;
  public const int GET_QUEST_FROM_PARENT = 490;
  public const int CREATE_QUEST = 491;
  public const int GET_PLAYER_ATTACHMENT_ITEMS_BY_SENDER_ID = 492;
  public const int SET_FRIEND_ORDER = 493;
  public const int GET_RULE_INSTANCE_DATA = 494;
  public const int GET_MEMBERSHIP_SUBSCRIPTION_BY_ID = 495;
  public const int CLAIM_MEMBERSHIP_SUBSCRIPTION = 496;
  public const int GET_USER_SUBSCRIPTION_INFO = 497;
  public const int PROCESS_CRISP_MESSAGE = 498;
  public const int LIST_SENDING_PLAYER_ATTACHMENT_ITEMS = 499;
  /// <summary>
  /// OID_TO_DBID (500) and DBID_TO_OID (501) differ by one. Swapping the two names still compiles
  /// and yields the other code, because both are plain ints.
  /// </summary>
  public const int OID_TO_DBID = 500;
  public const int DBID_TO_OID = 501;
  public const int FILTER_BAD_WORD = 502;
  public const int DOCK_ITEM = 503;
  public const int GET_MESSAGES_COUNT = 504;
  public const int GET_VIEWS = 505;
  public const int DISCOVER_ONLINE_USER = 506;
  public const int GET_UNLOCK_INFO_PEER = 507;
  public const int DELETE_ZING_FROM_PLAYER = 508;
  public const int SEND_NOTIFICATION_CS_TOOL = 509;
  public const int FRIEND_STATUS_NOTIFY = 510;
  public const int GET_RULE_COUNT_LIST = 511;
  public const int SELL_PLAYER_ITEMS = 512;
  public const int SEND_MESSAGE_CS_TOOL = 513;
  public const int GIFT_STATUS_NOTIFY = 514;
  public const int LEVEL_STATUS_NOTIFY = 515;
  public const int PLAYER_NOTIFICATION_NOTIFY = 516;
  public const int GET_SYSTEM_NOTIFICATIONS = 517;
  public const int GET_SYSTEM_MESSAGES = 518;
  public const int ATTACH_SINGLE_ITEM = 519;
  public const int MANAGE_CRISP_NOTIFY = 520;
  public const int ADD_PLAYER_AWARD_NOTIFY = 521;
  public const int GET_STATEFUL_INSTANCE = 522;
  public const int MARK_ANNOUNCEMENT_READ = 523;
  public const int REORDER_FRIENDS_ORDINAL = 524;
  public const int GET_ESTORE_TRANS_INFO_FOR_CSTOOL = 525;
  public const int GET_ESTORE_POINTS_FOR_CSTOOL = 526;
  public const int GET_PLAYER_EXTERNAL_SITE_MAP = 527;
  public const int SET_PLAYER_EXTERNAL_SITE_MAP = 528;
  public const int UPDATE_TOKEN_PLAYER_EXTERNAL_SITE_MAP = 529;
  public const int GET_AUTHENTICATION_PLAYER_EXTERNAL_SITE_MAP = 530;
  public const int SEND_EMAIL_ATTACHMENT = 531;
  public const int SET_BRACELETS_ARM_ORDER = 532;
  public const int SEND_NOTIFICATION_TEMPLATE = 533;
  public const int CHECK_ONLINE_STATUS_TEMPLATE = 534;
  public const int GET_OTHER_PLAYER_DETAILS_TEMPLATE = 535;
  /// <summary>
  /// The names ending in TEMPLATE form an unbroken run from 533 to 540.
  /// CROSS_USER_SERVER_PLAYER_TEMPLATE_NOTIFY sits inside that run at 537.
  /// </summary>
  public const int CROSS_USER_SERVER_PLAYER_TEMPLATE = 536;
  public const int CROSS_USER_SERVER_PLAYER_TEMPLATE_NOTIFY = 537;
  public const int GET_PLAYER_INFO_ON_OTHER_SHARD_TEMPLATE = 538;
  public const int MULTI_DAR_TEMPLATE = 539;
  public const int MULTI_DAR_COMPLEX_TEMPLATE = 540;
  public const int GET_RANDOM_NAMES = 541;
  public const int SELECT_PLAYER_NAME = 542;
  public const int VALIDATE_NAME = 543;
  public const int QUEST_EVENT_IN_PROGRESS = 544;
  /// <summary>
  /// The numbers jump from 544 (QUEST_EVENT_IN_PROGRESS) to 546. No constant in this class has the
  /// value 545.
  /// </summary>
  public const int GET_QUEST_ALL_FROM_PARENT = 546;
  /// <summary>
  /// The PLAYER_VOTED codes run from 547 to 550, then continue at 553 to 556 and again at 560.
  /// COMPOSED_ITEM codes take 551 and 552 between them.
  /// </summary>
  public const int GET_PLAYER_VOTED_LIST = 547;
  public const int CREATE_PLAYER_VOTED = 548;
  public const int VOTE_ON_PLAYER_VOTED = 549;
  public const int GET_PLAYER_VOTED = 550;
  public const int GET_COMPOSED_ITEM = 551;
  public const int SAVE_COMPOSED_ITEM = 552;
  public const int COMPLETE_PLAYER_VOTED = 553;
  public const int WITHDRAW_INSTANCE_FOR_VOTED = 554;
  public const int GET_LEADER_BOARD_INFO_FOR_PLAYER_VOTED = 555;
  public const int GET_FRIENDS_PLAYER_VOTEDS = 556;
  public const int MANAGE_SYNCHRONIZED_OBJECTS = 557;
  public const int PURCHASE_UNLOCK = 558;
  public const int VALIDATE_AND_REDEEM_MOBILE_PRODUCT_PURCHASE = 559;
  public const int GET_PLAYER_VOTED_DATA = 560;
  public const int UPDATE_ACCOUNT_REFERRAL = 561;
  public const int REMOVE_PLAYER_EXTERNAL_SITE_MAPPING = 562;
  public const int GET_INVITED_PLAYER_QUEST = 563;
  public const int ACCEPT_QUEST_TRANSACTION = 564;
  public const int FINALIZE_QUEST_TRANSACTION = 565;
  public const int GET_CLIENT_VERSION_INFO = 566;
  /// <summary>
  /// PURCHASE_WALLET_ITEM is 567. PURCHASE_ITEMS (158), PURCHASE_QUEST (314),
  /// PURCHASE_USER_STORE_ITEMS (377) and PURCHASE_UNLOCK (558) are each separate codes.
  /// </summary>
  public const int PURCHASE_WALLET_ITEM = 567;
  public const int GET_PLAYER_ONLINE_STATUS = 568;
  public const int GET_ITEM_BY_ID = 569;
  public const int GET_PUBLIC_ASSETS_BY_OIDS = 570;
  public const int GET_PUBLIC_ITEMS_BY_OIDS = 571;
  public const int GET_PUBLIC_ITEM_CATEGORIES = 572;
  /// <summary>
  /// GET_PARENT_BUILDING_ID takes 573, the largest type code in this class. MAX_TYPE below repeats
  /// that number.
  /// </summary>
  public const int GET_PARENT_BUILDING_ID = 573;
  /// <summary>
  /// MAX_TYPE equals GET_PARENT_BUILDING_ID (573), so the named type codes span 1 to 573, though
  /// not every value in that range has a name. A new code above 573 breaks that match unless
  /// MAX_TYPE moves up with it. Because the two share a value, a switch cannot list both as cases.
  /// MAX_TYPE is also an int constant, copied into callers at compile time like every other field
  /// here.
  /// </summary>
  public const int MAX_TYPE = 573;
} 
