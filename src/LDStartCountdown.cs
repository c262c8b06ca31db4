/*
 * Calls WaitBeforeCoundtownEnd on the timer controller after duration seconds. The chain continues
 * immediately rather than waiting for that call.
 */
using UnityEngine;
using System.Collections;

public class LDStartCountdown : LDScript {

    public CarTimerGameController carTimerController;

    public override void StartScript()
    {
        
        StartCoroutine(startInSeconds());

        goToNextScript();
    }

    public override void EndScript()
    {
        
    }

    IEnumerator startInSeconds()
    {
        yield return new WaitForSeconds(duration);
        carTimerController.WaitBeforeCoundtownEnd();
    }
    
}
