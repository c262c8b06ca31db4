/// <summary>
/// Client notify message numbers under the names the notify classes use; the values are those of
/// GSFClientMessageTypes.
/// </summary>
public enum NotifyType
{
	PLAYER_MOVEMENT = GSFClientMessageTypes.MOVE_PLAYER,
	PLAYER_MOVEMENT_REMOVE = GSFClientMessageTypes.REMOVE_PLAYER,
	WORLD_OBJECT_DESTROY = GSFClientMessageTypes.REMOVE_OBJECT,
	START_VE = GSFClientMessageTypes.START_EVENT,
	STOP_VE = GSFClientMessageTypes.STOP_EVENT,
	SERVICE_PAUSE = GSFClientMessageTypes.PAUSE,
	SERVICE_RESUME = GSFClientMessageTypes.RESUME,
	NOTIFICATION = GSFClientMessageTypes.NOTIFICATION,
	SEND_NOTIFY = GSFClientMessageTypes.SEND_NOTIFY,
	NPC_MOVEMENT = GSFClientMessageTypes.UPDATE_NPCS,
	NPC_STOP = GSFClientMessageTypes.STOP_NPC,
	POSITION_RECAP = GSFClientMessageTypes.POS_RECAP,
	ONLINE = GSFClientMessageTypes.ONLINE_STATUS
}
