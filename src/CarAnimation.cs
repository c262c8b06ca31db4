using UnityEngine;

// Plays the drive animation on the player object of the car game.
public class CarAnimation : MonoBehaviour 
{
	public AnimationClip driveAnimation;
	
	private CarController mCarController;
	/// <summary>
	/// Runs on the first frame only; if no CarController is found then, the animation is never
	/// started.
	/// </summary>
	private bool complete = false;
	
	// Update is called once per frame
	void Update () 
	{
		if (!complete)
		{
			mCarController = (CarController)FindObjectOfType(typeof(CarController));
			
			if (mCarController != null && mCarController.playerAnimationObject != null && mCarController.playerAnimationObject.GetComponent<Animation>() != null)
			{
				Animation ani = mCarController.playerAnimationObject.GetComponent<Animation>();
				
				if (driveAnimation == null)
				{
					// With no clip set, the animation's default clip is adopted but not played.
					driveAnimation = ani.clip;
				}
				else
				{
					if (ani[driveAnimation.name] == null)
					{
						// The clip is added under its own name only if not already present, so
						// CrossFade can find it.
						ani.AddClip(driveAnimation, driveAnimation.name);
					}
					
					ani.CrossFade(driveAnimation.name);
				}
			}

			complete = true;
		}
	}
}
