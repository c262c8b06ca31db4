/*
 * Singleton that sets IsAllowToShowPanel to true once the "loginAnimationIsLoaded" notification
 * arrives after Start subscribes to it. Stop unsubscribes but leaves the flag as it is.
 */
using System.Collections.Generic;
using UnityEngine;

class TutorialManager
{
	#region Private Members
	private List<Texture> mSlidesTexture;
	#endregion
	 
	#region Constructors
	TutorialManager()
	{
			// Stays false until the login animation notification arrives.
			IsAllowToShowPanel = false;
	}
    public static readonly TutorialManager Instance = new TutorialManager();
	#endregion
	
	#region Accessors
	public bool IsAllowToShowPanel {get; private set;}
	#endregion
	
	#region Public Methods
	public void Start()
	{
		NotificationService<string>.AddListener("loginAnimationIsLoaded", EnterBuildingResponse);
	}

	public void Stop()
	{
		NotificationService<string>.RemoveListener("loginAnimationIsLoaded", EnterBuildingResponse);
	}
	
	#endregion
	#region Private Methods
	private void EnterBuildingResponse(string message)
	{
		IsAllowToShowPanel = true;		
	}
	#endregion
}
