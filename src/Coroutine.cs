/*
 * Runs an enumerator as a Unity coroutine that can hand back a typed result. InternalRoutine
 * advances the inner enumerator itself. It stops at the first yielded value of type T and stores
 * it. It records any exception or cancellation so that reading Value afterwards rethrows it.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoroutineCancelledException : Exception
{
    public CoroutineCancelledException() : base("Coroutine was cancelled") { }
}

public class Coroutine<T>
{
    private bool isCancelled;
    private T returnVal;
    private Exception e;
    public UnityEngine.Coroutine coroutine;

    public void Cancel()
    {
        isCancelled = true;
    }

    public T Value
    {
        get
        {
            if (e != null)
            {
                throw e;
            }
            return returnVal;
        }
    }

    public IEnumerator InternalRoutine(System.Collections.IEnumerator coroutine)
    {
        while (true)
        {
            // Cancel is only noticed when Unity next resumes this routine, before the inner
            // enumerator advances again; reading Value then throws CoroutineCancelledException.
            if (isCancelled)
            {
                e = new CoroutineCancelledException();
                yield break;
            }

            try
            {
                if (!coroutine.MoveNext())
                {
                    break;
                }
            }
            catch (Exception exception)
            {
                e = exception;
                break;
            }

            object yielded = coroutine.Current;
            // The first yielded object of type T ends the routine and becomes the result; anything
            // else, such as a wait instruction, is handed on to Unity unchanged.
            if (yielded != null && yielded is T)
            {
                this.returnVal = (T)yielded;
                yield break;
            }
            else
            {
                //Fire and Forget
                yield return coroutine.Current;
            }
        }
    }


}
