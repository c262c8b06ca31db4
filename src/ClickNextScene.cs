/*
 * Records a mouse click on this object, advances the intro to its next object and deactivates this
 * object. IsClicked reports the flag only while the last-enabled instance is enabled.
 */
using UnityEngine;

public class ClickNextScene : MonoBehaviour {
	
	private static ClickNextScene mInstance = null;
	
	public static ClickNextScene Instance 
	{
		get { return mInstance; }
	}
	
	private bool mClicked = false;
	
	void OnEnable() 
	{
		mInstance = this;
	}
	
	public bool IsClicked()
	{
		if (mInstance.enabled)
		{
			return mClicked;
		}
		return false;
	}
	
	public void ResetClick()
	{
		mClicked = false;
	}
	
	void OnMouseDown()
	{
		mClicked = true;
		if (IntroObjectController.Instance != null)
		{
			IntroObjectController.Instance.ActivateNextObject();
		}
		gameObject.SetActiveRecursively(false);
	}
}
