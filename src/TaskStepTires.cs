/*
 * Requests the tiers through CMSVerify.Instance with an empty request; no callback reaches the
 * base TaskStep.
 */
using UnityEngine;

using static GSFGetTiersSvc;

public class TaskStepTires : TaskStep
{
    public TaskStepTires() : base(UserMessageType.GSF_GET_TIERS)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetTiersSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
