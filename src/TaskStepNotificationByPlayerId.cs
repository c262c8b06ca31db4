/*
 * Requests player notifications through CMSVerify.Instance; the request is built with no
 * arguments, and no callback reaches the base TaskStep.
 */
using UnityEngine;

using static GSFGetNotificationByPlayerIdSvc;

public class TaskStepNotificationByPlayerId : TaskStep
{
    public TaskStepNotificationByPlayerId() : base(UserMessageType.GSF_GET_NOTIFICATION_BY_PLAYER_ID)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetNotificationByPlayerIdSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
