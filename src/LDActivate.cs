/*
 * Sets the active state of the listed objects, or of its own object when the list is empty, to the
 * activate flag; EndScript just advances the script chain.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/LD/LD Activate")]
public class LDActivate : LDScript
{
    public bool activate = false;
    public List<GameObject> effectedGameObjects = new List<GameObject>();

	public override void StartScript()
    {
        // An empty list means the component's own object is the target.
        if (effectedGameObjects.Count == 0)
        {
            gameObject.SetActiveRecursively(activate);
        }
        else
        {
            foreach (GameObject go in effectedGameObjects)
            {
                // Entries that are null or destroyed are skipped.
                if (go != null)
                {
                    go.SetActiveRecursively(activate);
                }
            }
        }
	}

    public override void EndScript()
    {
        goToNextScript();
    }
}
