/*
 * Gives a renderer press feedback without changing scenes: a press dims its material color to 30%
 * of the Start value and shows the mini-game loading screen, and release restores the color.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ClickObjectTrigger : MonoBehaviour 
{
	private bool mIsClicked = false;
	private Color mPreColor = Color.clear;
	
	public bool	 isShow = true;


	private void Start()
	{
		if( null != GetComponent<Renderer>() && null != GetComponent<Renderer>().material )
		{
			mPreColor = GetComponent<Renderer>().material.color;
		}
	}

	private void FinshLoadingScreen()
	{
		mIsClicked = false;
	}

	private void OnMouseDown()
	{
		// Presses are ignored until the loading-screen callback clears the flag.
		if(mIsClicked)	
		{
			return;
		}

		if( null != GetComponent<Renderer>() && null != GetComponent<Renderer>().material )
		{
			GetComponent<Renderer>().material.color = mPreColor * 0.3f;
		}
		mIsClicked = true;

		MiniGameManager.Instance.ShowLoadingScreen(true, FinshLoadingScreen);
	}


	private void OnMouseUp()
	{
		if( null != GetComponent<Renderer>() && null != GetComponent<Renderer>().material )
		{
			GetComponent<Renderer>().material.color = mPreColor;
		}
	}

}
