/*
 * Sets the CarCamera component's enabled state to the enable flag after duration seconds. The
 * chain advances at once, without waiting for the delayed switch.
 */
using UnityEngine;
using System.Collections;

public class LDEnableCarCamera : LDScript {

    public CarCamera script;
    public bool enable = true;

    public override void StartScript()
    {
        StartCoroutine(Do());
        goToNextScript();
    }

    public override void EndScript()
    {
        
    }

    IEnumerator Do()
    {
        yield return new WaitForSeconds(duration);
       script.enabled = enable;
    }
}
