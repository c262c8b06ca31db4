/*
 * Requests the objects of one inventory container through CMSVerify.Instance; only the container
 * id is set, and the other two request fields are null.
 */
using UnityEngine;

using static GSFGetInventoryObjectsSvc;

public class TaskStepInventoryObjects : TaskStep
{
	private GSFOID containerId;

    public TaskStepInventoryObjects(GSFOID containerId, GSFSession.CallResponseHandler callback) : base(UserMessageType.GSF_GET_INVENTORY_OBJECTS, callback)
	{
		this.containerId = containerId;
	}

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetInventoryObjectsSvc.GSFRequest(containerId, null, null), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
