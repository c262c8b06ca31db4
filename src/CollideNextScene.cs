using UnityEngine;

/// <summary>
/// Advances the intro once the player has entered the trigger and delay seconds have passed.
/// </summary>
public class CollideNextScene : MonoBehaviour {

    public float delay = 0.0f; //how long to wait before activating the next scene
	
	// Update is called once per frame
	void Update () 
    {
        if (triggered && curTime >= delay )
        {
           // Clearing isActive stops the timer and ignores further triggers.
           isActive = false;
                //to use IntroObjectController, the collider must be in the IntroObjectController.Instance
                if (IntroObjectController.Instance != null)
                {
                    IntroObjectController.Instance.ActivateNextObject();
                }
            gameObject.SetActiveRecursively(false);
        }
        else if ( isActive ) 
        {
    	   // The timer counts from when updates begin, not from the trigger. A player entering
    	   // after delay has passed advances at once.
    	   curTime += Time.deltaTime;
        }
	}
	
    bool triggered = false;
    float curTime = 0;
    bool isActive = true;
    
	void OnTriggerEnter(Collider other)
	{
		if (isActive && other.gameObject == PlayerController.Instance.gameObject)
    	{
            triggered = true;
		}
	}
    
}
