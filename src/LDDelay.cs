/*
 * Does nothing on start; the chain moves on only when EndScript is called.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Delay")]
public class LDDelay : LDScript
{
    public override void StartScript()
    {

    }

    public override void EndScript()
    {
        goToNextScript();
    }
}
