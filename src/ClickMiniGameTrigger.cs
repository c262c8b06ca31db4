/*
 * Makes a clicked renderer an entry point to a mini game. A press dims the material color and
 * shows the mini-game loading screen. When that screen calls back, the zone named by nameInCMS is
 * looked up, and a fade plus a scene transition that loads it as a mini game are queued.
 * mIsClicked ignores presses from the first one until that callback, and release always restores
 * the color read in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[RequireComponent(typeof(Renderer))]
public class ClickMiniGameTrigger : MonoBehaviour 
{
	private bool mIsClicked = false;
	private Color mPreColor = Color.clear;
    
	public string nameInCMS = string.Empty;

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
		MoveToGame();
	}

	private void OnMouseDown()
	{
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

	private void MoveToGame()
	{
		// An unknown name only logs an error, so no transition is queued, though mIsClicked is
		// already cleared for another press.
		GSFZone tZone = ZoneManager.Instance.GetZoneByName(nameInCMS);

		if( tZone == null )
		{
			Debug.LogError(nameInCMS + " can't be found! Please, check the CMS first!");
			return;
		}

		List<QueueableObject> tQueue = new List<QueueableObject>();
		AutoFadeTransition tFader = new AutoFadeTransition();
		tFader.fadeTime = 1.5f;

		TransitionScene transitionScene = new TransitionScene(GameSettings.loadingScreen, new MiniGameLoader(tZone.oid, nameInCMS), true);

		//Ensure fadeTime > 0 so that when player getting dropped Oni, egg, or any task req items the fade in/out won't flash in schedule.
		tQueue.Add(tFader);
		tQueue.Add(transitionScene);
		TransitionManager.Instance.ProcessQueue(tQueue, "MiniGameTransitionQueue");

	}

	private void OnMouseUp()
	{
		if( null != GetComponent<Renderer>() && null != GetComponent<Renderer>().material )
		{
			GetComponent<Renderer>().material.color = mPreColor;
		}
	}

}
