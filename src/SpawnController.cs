/*
 * Every enable after the first detaches the shared player controller from its parent and moves it
 * to this object's position and rotation.
 */
using UnityEngine;

public class SpawnController : MonoBehaviour
{ 
	bool first = true;

	void OnEnable()
	{
		if (!first) {
			if (IntroAngleCamera.playerController != null) {
				IntroAngleCamera.playerController.transform.parent = null;
				IntroAngleCamera.playerController.position = transform.position;
				IntroAngleCamera.playerController.rotation = transform.rotation;
			}
		} else first = false;
	}
}
