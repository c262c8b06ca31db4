/*
 * Requests the stats types through CMSVerify.Instance with an empty request; the base TaskStep
 * gets no callback.
 */
using UnityEngine;

using static GSFGetStatsTypeSvc;

public class TaskStepStatsType : TaskStep
{
    public TaskStepStatsType() : base(UserMessageType.GSF_GET_STATS_TYPE)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetStatsTypeSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
