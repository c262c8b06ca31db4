/*
 * Requests the build objects through CMSVerify.Instance with an empty request and no callback for
 * the base TaskStep.
 */
using UnityEngine;

using static GSFGetBuildObjectsSvc;

public class TaskStepBuildObjects : TaskStep
{
    public TaskStepBuildObjects() : base(UserMessageType.GSF_GET_BUILD_OBJECTS)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetBuildObjectsSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
