/*
 * Lists the numeric message types of the sync server; the notify classes put these values in their
 * headers. The values rise one by one from 1 to 0x37, except that 0x35 has no name here.
 */
using UnityEngine;

public class GSFSyncMessageTypes {

    public const int ADD_OBJECT = 0x00000001;
    public const int MOVE_OBJECT = 0x00000002;
    public const int REMOVE_OBJECT = 0x00000003;
    public const int CHANGE_OBJECT = 0x00000004;
    public const int VILLAGE_HANDOFF_QUERY = 0x00000005;
    public const int SERVER_CHANGE_OBJECT = 0x00000006;
    /// <summary>
    /// Header type set by GSFMoveNotify.
    /// </summary>
    public const int MOVE_PLAYER = 0x00000007;
    public const int REMOVE_PLAYER = 0x00000008;	
    public const int CHAT = 0x00000009;	
    public const int START_EVENT = 0x0000000A; // 10
    public const int STOP_EVENT = 0x0000000B; // 11 
    /// <summary>
    /// Header type set by GSFEmoteNotify. It is separate from EMOTE_SVC (46).
    /// </summary>
    public const int EMOTE = 0x0000000C; // 12 
    public const int BIND_USER_NOTIFY = 0x0000000D; // 13	
    public const int PAUSE_NPC = 0x0000000E; // 14
    public const int RESUME_NPC = 0x0000000F; // 15
    public const int UPDATE_NPC_SCRIPT = 0x00000010; // 16
    public const int NOTIFICATION = 0x00000011; // 17
    public const int CLIENT_TEST = 0x00000012; // 18
    public const int ADD_ITEM = 0x00000013; // 19
    public const int EVICT = 0x00000014; // 20
    public const int ENTER_LOC = 0x00000015; // 21
    public const int EXIT_LOC = 0x00000016; // 22
    public const int ECHO = 0x00000017; // 23
    public const int GET_VILLAGE = 0x00000018; // 24
    public const int REFRESH = 0x00000019; // 25
    public const int BIND = 0x0000001A; // 26
    public const int BIND_QUERY = 0x0000001B; // 27
    public const int BIND_VILLAGE_NOTIFY = 0x0000001C; // 28
    public const int VILLAGE_HANDOFF = 0x0000001D; // 29
    public const int FIND_SERVER = 0x0000001E; // 30
    public const int UPDATE_FILTER = 0x0000001F; // 31
    public const int SEND_NOTIFY = 0x00000020; // 32
    public const int LOGIN = 0x00000021; // 33
    public const int UPDATE_USER_INFO = 0x00000022; // 34
    public const int UPDATE_USER_FRIENDS = 0x00000023; // 35
    public const int UPDATE_USER_GROUPS = 0x00000024; // 36
    public const int MANAGE_USER_FRIENDS = 0x00000025; // 37
    public const int MANAGE_USER_GROUPS = 0x00000026; // 38
    public const int LIST_SERVERS = 0x00000027; // 39
    public const int LIST_VILLAGES = 0x00000028; // 40
    public const int LIST_USERS = 0x00000029; // 41
    public const int MOVE_VILLAGE = 0x0000002A; // 42
    public const int START_NPCS = 0x0000002B; // 43
    public const int STOP_NPCS = 0x0000002C; // 44
    public const int USER_SESSION_HANDOFF = 0x0000002D; // 45
    public const int EMOTE_SVC = 0x0000002E; // 46
	/// <summary>
	/// Header type set by GSFActionNotify.
	/// </summary>
	public const int ACTION = 0x0000002F; // 47
	public const int LOGOUT = 0x00000030; // 48
	public const int CLOSE_ZONE = 0x00000031; // 49
	public const int TERMINATE_USER_SESSION = 0x00000032; // 50
	public const int GET_PLAYER_COUNT = 0x00000033; // 51	
	public const int UPDATE_LOCATION = 0x00000034; // 52	
	/// <summary>
	/// Header type set by GSFHeartbeatNotify. No constant exists for 0x35, the value between
	/// UPDATE_LOCATION and this one.
	/// </summary>
	public const int HEARTBEAT_NOTIFY = 0x00000036; // 54
	public const int RELOGIN = 0x00000037; // 55

	/// <summary>
	/// Equals the highest listed value, RELOGIN. A type added above it would leave MAX_TYPE lower
	/// than that type unless this is raised too.
	/// </summary>
	public const int MAX_TYPE = 0x00000037;	// 55
}
