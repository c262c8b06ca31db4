/*
 * Requests the zone list through CMSVerify.Instance with an empty request; the constructor's
 * callback goes to the base TaskStep.
 */
using UnityEngine;

using static GSFGetZonesSvc;

public class TaskStepZones : TaskStep
{
    public TaskStepZones(GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_ZONES, callback)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetZonesSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
