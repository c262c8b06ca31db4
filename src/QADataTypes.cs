/*
 * Translates between two integer type-code spaces: the private constants below, which are local
 * codes from 0 to 188, and the database type ids paired with them in the constructor. The
 * constructor calls AddType once per pair. This fills a forward map keyed by database id and a
 * reverse map keyed by local code. GetOIDType and GetDBIDType are plain lookups into those two
 * maps and return 0 when nothing matches. AddType is private and is only called from the
 * constructor, so each new object builds its own copy of the table and the pairs cannot change
 * afterwards. Example: ITEM is 6 and is registered with 1112, so GetOIDType(1112) returns 6 and
 * GetDBIDType(6) returns 1112.
 */
using System.Collections.Generic;

public class QADataTypes
{
    /// <summary>
    /// Local type codes, each with its own value. They are the values stored in mDBIDToOID and the
    /// keys of mOIDToDBID. A code that is never passed to AddType, such as NPCWEIGHT (3) or
    /// OPERATOR (107), has no entry in either map, so a lookup for it returns 0.
    /// </summary>
    private const int SYSTEM = 0;
    private const int PLAYER = 1;
    private const int ASSET = 2;
    private const int NPCWEIGHT = 3;
    private const int SLOT = 4;
    private const int ITEMCATEGORY = 5;
    private const int ITEM = 6;
    private const int PLAYER_MAZE = 7;
    private const int COMMUNITY_MAZE = 8;
    private const int SYSTEM_MAZE = 9;
    private const int AVATAR = 10;
    private const int PLAYER_AVATAR = 11;
    private const int QUEST_TYPE = 12;
    private const int NPC = 13;
    private const int MAZE_SEARCH_CRITERIA = 14;
    private const int QUEST = 15;
    private const int ZONE = 16;
    private const int RACE_MODE = 17;
    private const int GAME_MODE = 18;
    private const int LANG_LOCALE_PAIR = 19;
    private const int BUILDING = 20;
    private const int BUILD_INVENTORY = 21;
    private const int PLAYER_COLLECTION_ITEMS = 22;
    private const int REPORTING_LEVEL = 23;
    private const int INVENTORY = 24;
    private const int MAZE_PIECE = 25;
    private const int PIECE_CATEGORY = 26;
    private const int NOTIFICATION_CATEGORY = 27;
    private const int NOTIFICATION = 28;
    private const int PLAYER_NOTIFICATION = 29;
    private const int PLAYER_GAME_HISTORY_STAGE = 30;
    private const int VILLAGE_FLAG = 31;
    private const int PLAYER_MAZE_THUMBNAIL = 32;
    private const int COMMUNITY_MAZE_THUMBNAIL = 33;
    private const int PLAYER_MAZE_RATING = 34;
    private const int SYSTEM_MAZE_RATING = 35;
    private const int PLAYER_NOTIFICATION_OPTION = 36;
    private const int PLAYER_ACCOUNT = 37;
    private const int TIER = 38;
    private const int COLLECTION_ITEM = 39;
    private const int COLLECTION = 40;
    private const int PLAYER_FRIEND = 41;
    private const int SESSION = 42;
    private const int PLAYER_MAZE_PLAY = 43;
    private const int PLAYER_CHAT = 44;
    private const int CHAT_CHANNEL_TYPE = 45;
    private const int SYSTEM_MAZE_PLAY = 46;
    private const int PLAYER_GROUP_MEMBER = 47;
    private const int PLAYER_GROUP = 48;
    private const int COLLECTIBLE = 49;
    private const int PLAYER_STATS = 50;
    private const int PLAYER_INFRACTION = 51;
    private const int PLAYER_COLLECTIBLE = 52;
    private const int PLAYER_QUEST = 53;
    private const int QUEST_INVENTORY = 54;
    private const int MAZE_SET = 55;
    private const int GAME = 56;
    private const int DROP_LIST = 57;
    private const int QUEST_STATE = 58;
    private const int PLAYER_WEEKLY_AWARD = 59;
    private const int STATS_TYPE = 60;
    private const int CONFIG = 61;
    private const int SITE_FRAME = 62;
    private const int CAPTCHA = 63;
    private const int PLAYER_GIFT = 64;
    private const int HOME_THEME = 65;
    private const int ANNOUNCEMENT = 66;
    private const int AVATAR_ADOPTION_ITEM = 67;
    private const int ACHIEVEMENT = 68;
    private const int LANGUAGES = 69;
    private const int LOCALES = 70;
    private const int PLAYER_GAME_HISTORY = 71;
    private const int STORE = 72;
    private const int STORE_ITEM = 73;
    private const int PLAYER_AUDIT = 74;
    private const int AUDIT_ACTION = 75;
    private const int GIFT_STATUS = 76;
    private const int GIFT_BOX = 77;
    private const int ROOM_LAYOUT = 78;
    private const int PLAYER_MAZE_PIECES = 79;
    private const int COMMUNITY_MAZE_PIECES = 80;
    private const int RULE_EVENT = 81;
    private const int PLAYER_ACHIEVEMENT = 82;
    private const int CRAFTABLE_ITEM = 83;
    private const int CRAFTABLE_ITEM_MAP = 84;
    private const int DYNAMIC_SURPRISE = 85;
    private const int PLAYER_DYNAMIC_SURPRISE = 86;
    private const int PLAYER_CRAFTED_ITEM = 87;
    private const int STORE_THEME = 88;
    private const int CURRENCY = 89;
    private const int PLAYER_AVATAR_OUTFIT = 90;
    private const int FORMULA = 91;
    private const int RULED_OBJECT = 92;
    private const int AWARD = 93;
    private const int AWARD_SET = 94;
    private const int RULE = 95;
    private const int RULE_SET = 96;
    private const int STATE_OBJECT = 97;
    private const int NPC_SCRIPT = 98;
    private const int PLAYER_HOME_INVITE = 99;
    private const int BUILDING_ROOM_LAYOUT = 100;
    private const int PLAYER_QUEST_INVITE = 101;
    private const int PLAYER_LOCATION_HISTORY = 102;
    private const int PLAYER_NPC_INTERACTION_HISTORY = 103;
    private const int RULE_ATTRIBUTE = 104;
    private const int STATUS = 105;
    private const int NPC_RELATIONSHIP_LEVEL = 106;
    private const int OPERATOR = 107;
    private const int PLAYER_NPC_RELATIONSHIP = 108;
    private const int AWARD_RULE_MAP = 109;
    private const int OBJECT_INFO_ROW = 110;
    private const int OBJECT_INFO_OBJECT_TYPE = 111;
    private const int OBJECT_ATTRIBUTES = 112;
    private const int PLAYER_RULE_STATE = 113;
    private const int BUG_REPORT = 114;
    private const int CATEGORY = 115;
    private const int RULE_SET_RULE_MAP = 116;
    private const int AWARD_SET_AWARD_MAP = 117;
    private const int EMAIL_TEMPLATE = 118;
    private const int STATE_OBJECT_AWARD_RULE_MAP = 119;
    private const int BLOB_STORE = 120;
    private const int CRISP_ACTION = 121;
    private const int EVENT = 122;
    private const int PLAYER_EVENT = 123;
    private const int PLAYER_SETTING = 124;
    private const int INVALID_CODE = 125;
    private const int PLAYER_AWARD_QUEUE_ITEM = 126;
    private const int CONTAINER = 127;
    private const int PLAYER_CONTAINER = 128;
    private const int VILLAGE = 129;
    private const int VILLAGE_TEMPLATE = 130;
    private const int PLAYER_CONTAINER_TYPE = 131;
    private const int WEB_CONTENT = 132;
    private const int CHAT_HISTORY_SEARCH = 133;
    private const int EULA = 134;
    private const int VILLAGE_TEMPLATE_PLOT = 135;
    private const int VILLAGE_NAME_GENERATOR = 136;
    private const int PLAYER_VILLAGE = 137;
    private const int VILLAGE_THEME = 138;
    private const int VILLAGE_PLOT = 139;
    private const int VILLAGE_SHARD = 140;
    private const int PLOT_TYPE = 141;
    private const int PLAYER_LIKE = 142;
    private const int SUBSCRIPTION = 143;
    private const int ABUSE_REPORT = 144;
    private const int INFRACTION_TYPE = 145;
    private const int PLAYER_BOOKMARK = 146;
    private const int VILLAGE_ITEM = 147;
    private const int VILLAGE_ROLE = 148;
    private const int VILLAGE_ROLE_CATEGORY = 149;
    private const int PLAYER_AVATAR_AWARD_HISTORY = 150;
    private const int GAME_STATE_TYPE = 151;
    private const int VILLAGE_ROLE_PLAYER = 152;
    private const int GAME_INFO = 153;
    private const int DEFAULT_MAZE = 154;
    private const int DEFAULT_MAZE_PIECES = 155;
    private const int PLAYER_RECEIVED_MESSAGES = 156;
    private const int PLAYER_SENT_MESSAGES = 157;
    private const int PLAYER_SENT_MESSAGES_RECIPIENTS = 158;
    private const int VILLAGE_INVITE = 159;
    private const int ASSET_PACKAGE = 160;
    private const int CANNED_MESSAGE = 161;
    private const int PLAYER_ATTACHMENT_OBJECT = 162;
    private const int CRAFTABLE_TYPE = 163;
    private const int FRIENDSHIP_POINT = 164;
    private const int AWARD_RULE_RULE_SET_MAP = 165;
    private const int GAME_ITEM = 166;
    private const int DEFAULT_MAZE_ITEM = 167;
    private const int GEOGRAPHICAL_LOCATION = 168;
    private const int CANNED_MESSAGE_CATEGORY = 169;
    private const int NPC_ITEM = 170;
    private const int QUEST_ITEM = 171;
    private const int PLAYER_ITEM_INTERACTION = 172;
    private const int AWARD_RULE_AWARD_SET_MAP = 173;
    private const int VERB = 174;
    private const int ACTION = 175;
    private const int MEMBERSHIP_SUBSCRIPTION = 176;
    private const int BAD_WORD = 177;
    private const int WHITE_WORD = 178;
    private const int VIEW = 179;
    private const int SYSTEM_NOTIFICATION = 180;
    private const int SYSTEM_MESSAGE = 181;
    private const int STATEFUL_INSTANCE = 182;
    private const int PLAYER_EXTERNAL_SITE = 183;
    private const int RULED_OBJECT_INSTANCE = 184;
    private const int SUBSCRIPTION_RULE = 185;
    private const int PLAYER_VOTE = 186;
    private const int COMPOSED_ITEM = 187;
    private const int MIME_TYPES = 188;

    /// <summary>
    /// Database type id to local code. Together with mOIDToDBID it forms a two-way table. Each
    /// AddType call writes at most one entry here, and the first registration of a database id is
    /// the one kept.
    /// </summary>
    private Dictionary<int, int> mDBIDToOID = new Dictionary<int, int>();
    /// <summary>
    /// Local code to database type id, the reverse direction of mDBIDToOID, read by GetDBIDType.
    /// Each AddType call writes at most one entry here, and the first registration of a code wins.
    /// </summary>
    private Dictionary<int, int> mOIDToDBID = new Dictionary<int, int>();

    /// <summary>
    /// Registers the supported pairs of local code and database id. The order of the calls matters
    /// only if a key repeats. AddType keeps the first mapping, so a later line reusing a database
    /// id or local code would leave that direction pointing at the earlier pair.
    /// </summary>
    public QADataTypes()
    {
        // Populate the dictionary...
        AddType(PLAYER, 1126);
        // The registration order does not follow the constant values. The database ids fall into
        // small values, such as 14 here and 1 for OBJECT_INFO_OBJECT_TYPE, and values from 1100
        // upward.
        AddType(ASSET, 14);
        AddType(SLOT, 1114);
        AddType(ITEMCATEGORY, 1113);
        AddType(ITEM, 1112);
        AddType(PLAYER_MAZE, 1133);
        AddType(COMMUNITY_MAZE, 1162);
        AddType(SYSTEM_MAZE, 1110);
        AddType(AVATAR, 1116);
        AddType(PLAYER_AVATAR, 1127);
        AddType(QUEST_TYPE, 1301);
        AddType(NPC, 1103);
        AddType(QUEST, 1102);
        AddType(ZONE, 1104);
        AddType(RACE_MODE, 1153);
        AddType(GAME_MODE, 1152);
        AddType(LANG_LOCALE_PAIR, 52);
        AddType(BUILDING, 1106);
        AddType(BUILD_INVENTORY, 1147);
        AddType(PLAYER_COLLECTION_ITEMS, 1138);
        AddType(REPORTING_LEVEL, 81);
        AddType(INVENTORY, 1148);
        AddType(MAZE_PIECE, 1109);
        AddType(PIECE_CATEGORY, 1151);
        AddType(NOTIFICATION_CATEGORY, 1157);
        AddType(NOTIFICATION, 1158);
        AddType(PLAYER_NOTIFICATION, 1144);
        AddType(PLAYER_GAME_HISTORY_STAGE, 1221);
        AddType(PLAYER_MAZE_THUMBNAIL, 1164);
        AddType(COMMUNITY_MAZE_THUMBNAIL, 1165);
        AddType(PLAYER_NOTIFICATION_OPTION, 1143);
        AddType(PLAYER_MAZE_RATING, 1168);
        AddType(SYSTEM_MAZE_RATING, 1167);
        AddType(PLAYER_ACCOUNT, 1100);
        AddType(TIER, 94);
        AddType(COLLECTION_ITEM, 1121);
        AddType(COLLECTION, 1120);
        AddType(NPC_RELATIONSHIP_LEVEL, 1226);
        AddType(PLAYER_FRIEND, 1129);
        AddType(SESSION, 1161);
        AddType(PLAYER_MAZE_PLAY, 1159);
        AddType(PLAYER_CHAT, 1132);
        AddType(CHAT_CHANNEL_TYPE, 1105);
        AddType(SYSTEM_MAZE_PLAY, 1163);
        AddType(PLAYER_GROUP_MEMBER, 1176);
        AddType(PLAYER_GROUP, 1175);
        AddType(COLLECTIBLE, 1160);
        AddType(PLAYER_STATS, 1128);
        AddType(PLAYER_INFRACTION, 1136);
        AddType(PLAYER_COLLECTIBLE, 1177);
        AddType(PLAYER_QUEST, 1130);
        AddType(QUEST_INVENTORY, 1131);
        AddType(MAZE_SET, 1174);
        AddType(GAME, 1122);
        AddType(DROP_LIST, 1154);
        AddType(QUEST_STATE, 1169);
        AddType(STATS_TYPE, 1101);
        AddType(PLAYER_WEEKLY_AWARD, 1141);
        AddType(CONFIG, 32);
        AddType(SITE_FRAME, 1182);
        AddType(CAPTCHA, 1181);
        AddType(PLAYER_GIFT, 1135);
        AddType(HOME_THEME, 1170);
        AddType(ANNOUNCEMENT, 1166);
        AddType(AVATAR_ADOPTION_ITEM, 1171);
        AddType(ACHIEVEMENT, 1119);
        AddType(LANGUAGES, 53);
        AddType(LOCALES, 55);
        AddType(PLAYER_GAME_HISTORY, 1140);
        AddType(STORE, 1183);
        AddType(STORE_ITEM, 1184);
        AddType(PLAYER_AUDIT, 1187);
        AddType(AUDIT_ACTION, 1186);
        AddType(GIFT_STATUS, 1185);
        AddType(GIFT_BOX, 1190);
        AddType(ROOM_LAYOUT, 1107);
        AddType(COMMUNITY_MAZE_PIECES, 1188);
        AddType(PLAYER_MAZE_PIECES, 1189);
        AddType(RULE_EVENT, 1200);
        AddType(PLAYER_ACHIEVEMENT, 1137);
        AddType(CRAFTABLE_ITEM, 1191);
        AddType(CRAFTABLE_ITEM_MAP, 1192);
        AddType(DYNAMIC_SURPRISE, 1125);
        AddType(PLAYER_DYNAMIC_SURPRISE, 1196);
        AddType(PLAYER_CRAFTED_ITEM, 1193);
        AddType(STORE_THEME, 1198);
        AddType(CURRENCY, 1199);
        AddType(PLAYER_AVATAR_OUTFIT, 1218);
        AddType(FORMULA, 1209);
        AddType(RULED_OBJECT, 1201);
        AddType(AWARD, 1206);
        AddType(AWARD_SET, 1208);
        AddType(RULE, 1204);
        AddType(RULE_SET, 1207);
        AddType(STATE_OBJECT, 1205);
        AddType(NPC_SCRIPT, 1194);
        AddType(PLAYER_HOME_INVITE, 1197);
        AddType(BUILDING_ROOM_LAYOUT, 1108);
        AddType(PLAYER_QUEST_INVITE, 1214);
        AddType(RULE_SET_RULE_MAP, 1211);
        AddType(AWARD_SET_AWARD_MAP, 1212);
        AddType(AWARD_RULE_MAP, 1213);
        AddType(OBJECT_INFO_ROW, 65);
        // Because this database id is 1, GetOIDType(1) returns OBJECT_INFO_OBJECT_TYPE (111). Any
        // unregistered id, such as 0 or 9999, comes back as 0.
        AddType(OBJECT_INFO_OBJECT_TYPE, 1);
        AddType(OBJECT_ATTRIBUTES, 1203);
        AddType(PLAYER_LOCATION_HISTORY, 1224);
        AddType(PLAYER_NPC_INTERACTION_HISTORY, 1223);
        AddType(RULE_ATTRIBUTE, 1202);
        AddType(STATUS, 1225);
        AddType(PLAYER_RULE_STATE, 1222);
        AddType(BUG_REPORT, 1230);
        AddType(PLAYER_NPC_RELATIONSHIP, 1142);
        AddType(CATEGORY, 1231);
        AddType(EMAIL_TEMPLATE, 1228);
        AddType(STATE_OBJECT_AWARD_RULE_MAP, 1234);
        AddType(BLOB_STORE, 22);
        AddType(CRISP_ACTION, 1233);
        AddType(EVENT, 1235);
        AddType(PLAYER_EVENT, 1236);
        AddType(PLAYER_SETTING, 1238);
        AddType(INVALID_CODE, 1240);
        AddType(PLAYER_AWARD_QUEUE_ITEM, 1237);
        AddType(CONTAINER, 1241);
        AddType(PLAYER_CONTAINER, 1247);
        AddType(VILLAGE_TEMPLATE, 1243);
        AddType(WEB_CONTENT, 1261);
        AddType(EULA, 1260);
        AddType(VILLAGE_TEMPLATE_PLOT, 1245);
        AddType(PLAYER_VILLAGE, 1248);
        AddType(VILLAGE_THEME, 1242);
        AddType(VILLAGE, 1250);
        AddType(VILLAGE_PLOT, 1251);
        AddType(VILLAGE_SHARD, 1246);
        AddType(PLOT_TYPE, 1244);
        AddType(PLAYER_LIKE, 1258);
        AddType(SUBSCRIPTION, 1252);
        AddType(VILLAGE_NAME_GENERATOR, 1262);
        AddType(VILLAGE_FLAG, 1263);
        AddType(ABUSE_REPORT, 1259);
        AddType(INFRACTION_TYPE, 1118);
        AddType(PLAYER_BOOKMARK, 1279);
        AddType(VILLAGE_ITEM, 1287);
        AddType(VILLAGE_ROLE, 1285);
        AddType(VILLAGE_ROLE_CATEGORY, 1286);
        AddType(PLAYER_AVATAR_AWARD_HISTORY, 1280);
        AddType(VILLAGE_ROLE_PLAYER, 1288);
        AddType(GAME_STATE_TYPE, 1283);
        AddType(GAME_INFO, 1284);
        AddType(DEFAULT_MAZE, 1292);
        AddType(DEFAULT_MAZE_PIECES, 1293);
        AddType(PLAYER_RECEIVED_MESSAGES, 1294);
        AddType(PLAYER_SENT_MESSAGES, 1295);
        AddType(PLAYER_SENT_MESSAGES_RECIPIENTS, 1296);
        AddType(VILLAGE_INVITE, 1249);
        AddType(ASSET_PACKAGE, 1290);
        AddType(CANNED_MESSAGE, 1298);
        AddType(PLAYER_ATTACHMENT_OBJECT, 1297);
        AddType(CRAFTABLE_TYPE, 1299);
        AddType(AWARD_RULE_RULE_SET_MAP, 1289);
        AddType(GAME_ITEM, 1309);
        AddType(DEFAULT_MAZE_ITEM, 1310);
        AddType(GEOGRAPHICAL_LOCATION, 1311);
        AddType(CANNED_MESSAGE_CATEGORY, 1312);
        AddType(NPC_ITEM, 1316);
        AddType(QUEST_ITEM, 1318);
        AddType(PLAYER_ITEM_INTERACTION, 1317);
        AddType(AWARD_RULE_AWARD_SET_MAP, 1300);
        AddType(VERB, 1314);
        AddType(ACTION, 1313);
        AddType(MEMBERSHIP_SUBSCRIPTION, 1319);
        AddType(BAD_WORD, 1320);
        AddType(WHITE_WORD, 1321);
        AddType(VIEW, 1323);
        AddType(SYSTEM_NOTIFICATION, 1324);
        AddType(SYSTEM_MESSAGE, 1325);
        AddType(STATEFUL_INSTANCE, 1326);
        AddType(PLAYER_EXTERNAL_SITE, 1328);
        AddType(RULED_OBJECT_INSTANCE, 1329);
        AddType(SUBSCRIPTION_RULE, 1254);
        AddType(PLAYER_VOTE, 1331);
        AddType(COMPOSED_ITEM, 1332);
        // MIME_TYPES holds the highest local code, 188, and its database id 61 is one of the small
        // ids.
        AddType(MIME_TYPES, 61);
    }

    // Returns OID type for the given database type or 0 if it's to be excluded...
    public int GetOIDType(int dbType)
    {
        // TryGetValue writes 0, the default for int, to the out value on a miss, so this starting
        // value is overwritten either way. Its bool result is ignored, so a returned 0 is the only
        // sign that the id was not registered.
        int returnValue = 0;
        // Retrieve the QA type from the union type...
        mDBIDToOID.TryGetValue(dbType, out returnValue);

        // Example: 1126 returns PLAYER (1), and 1110 returns SYSTEM_MAZE (9).
        return returnValue;
    }

    // Returns the Database ID type (as an int) from the GSF OID type (also an int), but 0 will be
    // returned if none is found...
    public int GetDBIDType(int gsfType)
    {
        // As in GetOIDType, a miss leaves 0 through TryGetValue's out parameter. GetDBIDType(6)
        // returns 1112, while GetDBIDType(14) for MAZE_SEARCH_CRITERIA returns 0 because that code
        // is never registered.
        int returnValue = 0;
        // Look up the database type for the GSF type...
        mOIDToDBID.TryGetValue(gsfType, out returnValue);

        return returnValue;
    }

    // Adds the type if its not already in the dictionary...
    private void AddType(int gsfType, int dbType)
    {
        // Only add if we don't already have it in the list...
        if (!mDBIDToOID.ContainsKey(dbType))
        {
            // Dictionary.Add throws on a key that already exists, hence the ContainsKey guard
            // around it. A repeated database id therefore keeps the local code it was first paired
            // with.
            mDBIDToOID.Add(dbType, gsfType);
        }

        // The reverse map is checked separately, so a single call can add to one map and skip the
        // other. For example, AddType(NPCWEIGHT, 1112) after ITEM's line would make GetDBIDType(3)
        // return 1112, while GetOIDType(1112) would still return 6.
        if (!mOIDToDBID.ContainsKey(gsfType))
        {
            mOIDToDBID.Add(gsfType, dbType);
        }
    }
}
