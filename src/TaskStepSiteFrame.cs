/*
 * Requests the site frame through CMSVerify.Instance with fixed request arguments; the
 * constructor's callback is passed to the base TaskStep.
 */
using UnityEngine;

using static GSFGetSiteFrameSvc;

public class TaskStepSiteFrame : TaskStep
{
    public TaskStepSiteFrame(GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_SITE_FRAME, callback)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetSiteFrameSvc.GSFRequest(1, null, null, null, null, null, false), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
