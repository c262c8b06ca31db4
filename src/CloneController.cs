/*
 * Moves an existing object, named before the '|', into the place of another named after it, then
 * deactivates that other object. No copy is made.
 */
using UnityEngine;

public class CloneController : MonoBehaviour {
	
	// ObjectToClone|objectToCloneIn
	public void CloneObject(string ObjectToClone)
    {
        string[] splitter = new string[] {"|"};
        string[] texts = ObjectToClone.Split(splitter, 2, System.StringSplitOptions.None);
        GameObject goToClone = GameObject.Find(texts[0]);
        GameObject goToCloneIn = GameObject.Find(texts[1]);
        // Nothing happens unless both names are found, and texts[1] needs a '|' in the argument.
        if (goToCloneIn != null) 
        {
            if(goToClone == null)
            {
        	    return;
            }
            goToClone.transform.parent = null;
            goToClone.transform.localPosition = Vector3.zero;
    		goToClone.transform.localRotation = Quaternion.identity;
    		// Under the target's parent, the moved object and its first child Animation's object
    		// take a zero local pose. With no parent, the object copies the target's world
    		// position and rotation instead.
    		goToClone.transform.parent = goToCloneIn.transform.parent;
    		if (goToClone.transform.parent != null) {
                goToClone.transform.localPosition = Vector3.zero;
        		goToClone.transform.localRotation = Quaternion.identity;
        		if (goToClone.GetComponentInChildren<Animation>() != null) {
        		    goToClone.GetComponentInChildren<Animation>().gameObject.transform.localRotation = Quaternion.identity;
        		    goToClone.GetComponentInChildren<Animation>().gameObject.transform.localPosition = Vector3.zero;
        		}
            }
            else 
            {
                goToClone.transform.position = goToCloneIn.transform.position;
                goToClone.transform.rotation = goToCloneIn.transform.rotation;
            }
        
            goToCloneIn.SetActiveRecursively(false);
        }
        
    }
}
