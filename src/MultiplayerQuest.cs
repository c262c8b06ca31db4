/*
 * Quest for synchronized multiplayer play, holding timeouts, flag ids, game logic and UI buttons.
 * CreateSyncObjects turns each Button into a GSFSynchronizableObject carrying its name and state,
 * and it only sees buttons already in the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MultiplayerQuest : QuestBase
{
	public override QuestType			questType	{ get { return QuestType.Multiplayer; } }

	public int groupReadyTimeoutInMs, startTimeoutInMs;
	public int gameTimeSyncValueInMs;

	public int 											numParticpantsLocked;
	public DateTime										gameSyncReadingTime;
	public bool											lfgReady = false;
	public bool											reEntry = false;

	public Texture2D									lfgDecal;
	public GSFOID 										startFlagId, endFlagId, failFlagId, introFlagId;
	public string										UIImage;
	public IMultiplayerGameLogic						gameLogic;

	public List<Button> 								buttons					= new List<Button>();
	public Dictionary<string, GameObject> 				questAssets 			= new Dictionary<string, GameObject>();

	public class Button 
	{
		public string uniqueName;
		public Dictionary<string, string> state = new Dictionary<string, string>();
	}

	public List<GSFSynchronizableObject> 				syncObjects				= new List<GSFSynchronizableObject>();


	public void CreateSyncObjects()
	{
		// Appends without clearing syncObjects, so a second call adds a second object per button.
		foreach (Button b in buttons)
		{
			GSFSynchronizableObject so = new GSFSynchronizableObject();
			so.uniqueName = b.uniqueName;
			so.state = b.state;
			syncObjects.Add(so);
		}
	}

	
}
