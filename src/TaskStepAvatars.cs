/*
 * Requests the avatar list through CMSVerify.Instance; the callback given to the constructor is
 * passed on to the base TaskStep.
 */
using UnityEngine;

using static GSFGetAvatarsSvc;

public class TaskStepAvatars : TaskStep
{
    public TaskStepAvatars(GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_AVATARS, callback)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetAvatarsSvc.GSFRequest(0, -1, null), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
