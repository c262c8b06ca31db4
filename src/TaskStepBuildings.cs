/*
 * Requests all buildings through CMSVerify.Instance; the request always carries the same fixed
 * object id rather than one passed in.
 */
using UnityEngine;

using static GSFGetAllBuildingsSvc;


public class TaskStepBuildings : TaskStep
{
    public TaskStepBuildings(GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_ALL_BUILDINGS, callback)
    {
    }

    public override void Run()
    {
		CMSVerify.Instance.UserServiceCall(this.type, new GSFGetAllBuildingsSvc.GSFRequest( new GSFOID(292733975781503755L)), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
