/*
 * Destroys the first object found with the given name, later in the frame; a missing name does
 * nothing.
 */
using UnityEngine;

public class DestroyController : MonoBehaviour {

	public void DestroyObject(string ObjectName)
    {
        GameObject goToDestroy = GameObject.Find(ObjectName);
        if (goToDestroy != null)
        {
            Destroy(goToDestroy);
        }
    }
}
