/*
 * StartScript and EndScript do nothing, so the chain stays here until outside code calls
 * StartTransitions.
 */
using UnityEngine;

public class StartCarTransitions : LDScript
{
    public void StartTransitions()
    {
        goToNextScript();
    }

    public override void StartScript()
    {        
    }

    public override void EndScript()
    {
    }
}
