/*
 * The first enable only hides the inactive object. Each later enable swaps which object is shown
 * and then advances the intro sequence.
 */
using UnityEngine;

public class SwitchObjects : MonoBehaviour
{ 
	public GameObject activeObject;
	public GameObject inactiveObject;
	bool first = true;

	void OnEnable()
	{
		if (first) {
			inactiveObject.SetActiveRecursively(false);
			first = false;
		} else {
			if (activeObject != null) activeObject.SetActiveRecursively(false);
			if (inactiveObject != null) inactiveObject.SetActiveRecursively(true);
			IntroObjectController.Instance.ActivateNextObject();
		}
	}
}
