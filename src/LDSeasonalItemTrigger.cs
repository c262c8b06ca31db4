/*
 * Walks up from its own GameObject through parent transforms to the nearest LDSeasonalItemHandler
 * and runs that handler's StartScript.
 */
using UnityEngine;

public class LDSeasonalItemTrigger : LDScript {
    [AddComponentMenu("Scripts/LD/LD Seasonal Item Trigger")]

    public override void StartScript()
	{
        bool found = false;
        GameObject parent = gameObject;
        while (!found)
        {
            LDSeasonalItemHandler handler = parent.GetComponent<LDSeasonalItemHandler>();
            if (handler != null)
            {
                handler.StartScript();
                found = true;
            }
            else
            {
                parent = parent.transform.parent != null ? parent.transform.parent.gameObject : null;
                // The flag also ends the loop past the root, so with no handler anywhere above,
                // nothing runs.
                found = parent == null;
            }
        }
        
    }
	
	public override void EndScript()
	{
	}
}
