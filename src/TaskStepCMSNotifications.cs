/*
 * Requests the CMS notifications through CMSVerify.Instance with an empty request; no callback is
 * handed to the base TaskStep.
 */
using UnityEngine;

using static GSFGetCmsNotificationsSvc;

public class TaskStepCMSNotifications : TaskStep
{
    public TaskStepCMSNotifications() : base(UserMessageType.GSF_GET_CMS_NOTIFICATIONS)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetCmsNotificationsSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
