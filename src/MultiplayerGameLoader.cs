/// <summary>
/// Multiplayer game loader.
/// Used to load multiplayer quests and levels. See also OutdoorMazeLoader.cs
/// </summary>
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MultiplayerGameLoader : BaseLoadScript
{
	private const string mQueueName = "MultiplayerQueue";
	
	private QuestBase mQuest;
	private bool mIsLocation;
	
	// Create the list of load commands
	public MultiplayerGameLoader(QuestBase quest, bool isLocation)
	{
		mQuest = quest;
		mIsLocation = isLocation;
		// The quest id in the name keeps completion events of separate quest loads apart.
		mLoadQueue = new LoadQueue(mQueueName + quest.playerQuestId);
		mLoadQueue.mCallback = Callback;
	}
	
	// Enqueue and begin the list of commands
	public override void StartLoadQueue()
	{
		// Cleared before any command is enqueued, because the first AddCommand may start running
		// at once.
		NixManager.Instance.Clear();

		AddCommand(new LoadZoneSimpleCommand());
		AddCommand(new LoadMultiplayerInstance(mQuest.template.oid));
		AddCommand(new GetQuestParticipants(mQuest));
		//non-invite load avatar command, for invite win or lose state
		AddCommand(new LoadAvatarCommand());
		AddCommand(new LoadSpawnLocationCommand());
		AddCommand(new LoadMultiplayerGameLogic(mQuest as MultiplayerQuest));
		// The building entry step is only queued when the quest is loaded as a location.
		if(mIsLocation)
		{
			AddCommand(new EnterMultiplayerBuilding(mQuest.playerQuestId));
		}
		AddCommand(new LoadingScreenCommand(this));
		AddCommand(new AttachQuestProp(mQuest));
		AddCommand(new InitializeAbilityUI(mQuest.questType));
		// True marks this as the last command, so its completion fires Callback.
		AddCommand(new InitializeMultiplayerInstrunctions(mQuest), true);

	}

	/// <summary>
	/// failed is LoadQueue's wasCancelled flag; on failure the player is marked as inside a
	/// building and sent back to the game zone.
	/// </summary>
	private void Callback(LoadQueue queue, bool failed, System.Object param)
	{
		if(failed)
		{
			NotificationService<bool>.Notify("FinishedLoadingIMPGame", false);
			ZoneManager.Instance.isInBuilding = true;
			AvatarManager.Instance.activeAvatarObject = null;
			NotificationService<bool>.Notify(MultiplayerQuestController.returnToGameZoneEvent, true);
		}
		else
		{
			NotificationService<bool>.Notify("FinishedLoadingIMPGame", true);
		}
	}
}
