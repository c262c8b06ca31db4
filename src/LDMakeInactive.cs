/*
 * Deactivates this object and all its children on start; EndScript advances the chain.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Make Inactive")]
public class LDMakeInactive : LDScript
{

    public override void StartScript()
    {
        gameObject.SetActiveRecursively(false);
    }

    public override void EndScript()
    {
        goToNextScript();
    }
}
