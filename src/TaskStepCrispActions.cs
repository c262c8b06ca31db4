/*
 * Requests the crisp actions through CMSVerify.Instance with an empty request; the base TaskStep
 * gets no callback.
 */
using UnityEngine;

using static GSFGetCrispActionsSvc;

public class TaskStepCrispActions : TaskStep
{
    public TaskStepCrispActions() : base(UserMessageType.GSF_GET_CRISP_ACTIONS)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetCrispActionsSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
