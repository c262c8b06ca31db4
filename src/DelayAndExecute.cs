/*
 * Waits the given seconds in a coroutine, calls the callback with param when one is given, then
 * destroys this component, which ends any other waits still running on it.
 */
using UnityEngine;
using System.Collections;

public class DelayAndExecute: MonoBehaviour
{

    public delegate void DelayAndExecuteCallBack(object param);

    public void StartAction(float delay, object param, DelayAndExecuteCallBack callback)
    {
        StartCoroutine(WaitAndExecute(delay, param, callback));
    }

    private IEnumerator WaitAndExecute(float delay,object param,DelayAndExecuteCallBack callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback!=null)
            callback(param);

        DestroyObject(this);
    }
}
