/*
 * Requests the NPCs of one player in one zone through CMSVerify.Instance; both ids are fixed at
 * construction and sent in that order by Run.
 */
using UnityEngine;

using static GSFGetPlayerNpcsSvc;

public class TaskStepPlayerNPC : TaskStep
{
	private GSFOID playerId;
	private GSFOID zoneId;

    public TaskStepPlayerNPC(GSFOID playerId, GSFOID zoneId, GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_PLAYER_NPCS, callback) 
	{
		this.playerId = playerId;
		this.zoneId = zoneId;
	}

    public override void Run()
    {
		CMSVerify.Instance.UserServiceCall(this.type, new GSFGetPlayerNpcsSvc.GSFRequest(playerId, zoneId), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
