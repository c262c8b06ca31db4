/*
 * Requests location initialisation for one player through CMSVerify.Instance; the player id is
 * stored at construction and sent by Run.
 */
using UnityEngine;

using static GSFInitLocationSvc;

public class TaskStepInitLocation : TaskStep
{
	private GSFOID playerId;

    public TaskStepInitLocation(GSFOID playerId, GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_INIT_LOCATION, callback) 
	{
		this.playerId = playerId;
	}

    public override void Run()
	{
		CMSVerify.Instance.UserServiceCall(this.type, new GSFInitLocationSvc.GSFRequest(playerId), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
	}
}
