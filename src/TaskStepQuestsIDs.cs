/*
 * Requests the debug quest list through CMSVerify.Instance, passing null as the request's only
 * argument; the callback goes to the base TaskStep.
 */
using UnityEngine;

using static GSFGetDebugQuestsSvc;

public class TaskStepQuestsIDs : TaskStep
{
    public TaskStepQuestsIDs(GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_DEBUG_QUESTS, callback)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetDebugQuestsSvc.GSFRequest(null), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
