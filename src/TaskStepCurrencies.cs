/*
 * Requests the currencies through CMSVerify.Instance with an empty request; the base TaskStep gets
 * no callback.
 */
using UnityEngine;

using static GSFGetCurrenciesSvc;

public class TaskStepCurrencies : TaskStep
{
    public TaskStepCurrencies() : base(UserMessageType.GSF_GET_CURRENCIES)
    {
    }

    public override void Run()
    {
        CMSVerify.Instance.UserServiceCall(this.type, new GSFGetCurrenciesSvc.GSFRequest(), new GSFSession.CallResponseHandler(this.SuccessHandler), ErrorHandler);
    }
}
