/*
 * Requests the item categories through CMSVerify.Instance with an empty request; no callback goes
 * to the base TaskStep.
 */
using UnityEngine;

using static GSFGetItemCategoriesSvc;

public class TaskStepItemCategories : TaskStep
{
    public TaskStepItemCategories() : base(UserMessageType.GSF_GET_ITEM_CATEGORIES)
    {}

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetItemCategoriesSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
