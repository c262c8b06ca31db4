/*
 * Queue step that asks MazeManager to save a maze and finishes when the save notification arrives.
 */
using System.Collections.Generic;
using UnityEngine;

//This is the main Command structure
public class SaveMazeCommand : QueueableObject
{
	public SaveMazeCommand(GSFPlayerMaze playerMaze, List<GSFOID> used, List<GSFOID> returned)
	{
		this.mPlayerMaze = playerMaze;
		this.mUsed = used;
		this.mReturned = returned;
	}
	
	public override void Begin()
	{
		// Subscribing before calling SaveMaze means a notification raised during that call is
		// still received.
		NotificationService<List<GSFPlayerMazePiece>>.AddListener("SaveMazeItemEvent", MazeResponse);		
		MazeManager.Instance.SaveMaze(mPlayerMaze, mUsed, mReturned);
	}
	
	private void MazeResponse(List<GSFPlayerMazePiece> mazeItems)
	{
		// Unsubscribes first so a later save event cannot end this command a second time.
		NotificationService<List<GSFPlayerMazePiece>>.RemoveListener("SaveMazeItemEvent", MazeResponse);
		
		End ();
	}

	GSFPlayerMaze mPlayerMaze;
	List<GSFOID> mUsed;
	List<GSFOID> mReturned;
}
