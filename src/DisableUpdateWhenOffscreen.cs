/*
 * Waits until the end of the first frame and then an optional waitTime in seconds. It then stops
 * updates while off screen for every SkinnedMeshRenderer under this object, including inactive
 * ones.
 */
using UnityEngine;
using System.Collections;

public class DisableUpdateWhenOffscreen : MonoBehaviour
{

    /// <summary>
    /// A value of zero or less skips the delay.
    /// </summary>
    public float waitTime;

    void Awake()
    {
        StartCoroutine("WaitOneFrame");
    }


    IEnumerator WaitOneFrame()
    {
        yield return new WaitForEndOfFrame();

        StartCoroutine("DoIt");
       
    }

    IEnumerator DoIt()
    {
        if (waitTime > 0.0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        SkinnedMeshRenderer[] renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        foreach (SkinnedMeshRenderer renderer in renderers)
        {
            // The renderers stop updating while off camera, and this component then removes
            // itself.
            renderer.updateWhenOffscreen = false;
        }

        Destroy(this);
    }
}
