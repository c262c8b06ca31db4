/*
 * Extensions for MonoBehaviour: StartCoroutine<T> runs an enumerator through a Coroutine<T>
 * wrapper so its result can be read later. OverTime calls an action each frame with f applied to
 * progress from 0 to 1.
 */
using UnityEngine;
using System.Collections;
using System;

public static class MonoBehaviorExt
{
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, System.Collections.IEnumerator coroutine)
    {
        Coroutine<T> res = new Coroutine<T>();
        res.coroutine = obj.StartCoroutine(res.InternalRoutine(coroutine));
        return res;
    }

    //progress a function from 0 to 1 over the given time
    public static System.Collections.IEnumerator OverTime(this MonoBehaviour obj, float time, Func<float, float> f, Action<float> action)
    {
        float startTime = Time.time;
        while (Time.time - startTime < time)
        {
            float u = f((Time.time - startTime) / time);
            action(u);
            yield return (null);
        }
        // The closing call with f(1) makes the action end on the final value even when the last
        // frame stopped short of it.
        action(f(1));
        yield break;
    }

}
