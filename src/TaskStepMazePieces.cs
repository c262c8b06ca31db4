/*
 * Sends the same build-objects request as TaskStepBuildObjects, but takes a callback that is
 * handed to the base TaskStep.
 */
using UnityEngine;

using static GSFGetBuildObjectsSvc;

public class TaskStepMazePieces : TaskStep
{
    public TaskStepMazePieces(GSFSession.CallResponseHandler callback)
        : base(UserMessageType.GSF_GET_BUILD_OBJECTS, callback)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetBuildObjectsSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
