/*
 * Advances the intro sequence to its next object when clicked.
 */
using UnityEngine;

public class USNextScene : UIScript
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		base.OnMouseClick(key, pos);

		if (IntroObjectController.Instance != null)
		{
			IntroObjectController.Instance.ActivateNextObject();
		}
	}
}
