/*
 * Starts or reactivates the multiplayer quest tied to a trigger as an item in a game queue. The
 * constructor listens for "GameQueueEnabled", so a disable before Begin marks the item cancelled.
 * Begin ends early when the item is cancelled or the trigger is not entered, and reactivates a
 * quest the trigger already holds. Otherwise it asks the server for the quest template. The
 * template reply registers the quest in MobquestController.creatingMobQuest and loads its details
 * and spawn items through a LoadQueue. HandleQuestDetails then requests creation of the player
 * quest, and CreateQuestHandler copies the server's answer onto the quest and adds it to the quest
 * list.
 */
using UnityEngine;

public class StartMobQuest : QueueableObject {
	/// <summary>
	/// Set only by OnGameQueueStateChange, and read once at the start of Begin.
	/// </summary>
	bool mCancelled = false;
	LDMultiplayerQuest mTrigger;
	
	public StartMobQuest(LDMultiplayerQuest trigger) {
		mTrigger = trigger;
		NotificationService<bool>.AddListener("GameQueueEnabled", OnGameQueueStateChange );
	}
	
	public override void Begin() {
		// Removing the listener first means queue changes after Begin no longer cancel this item.
		NotificationService<bool>.RemoveListener("GameQueueEnabled", OnGameQueueStateChange );
		
		if (mCancelled || !mTrigger.entered) {
			End();
			return;
		}
		
		// lookup quest and start it if necesssary
		if (mTrigger.quest == null) {
			Debugger.Log("GetQuestFromParent " + mTrigger.templateHierarchy);
			
			QuestManager.Instance.activeMobTrigger = mTrigger;
			
			QuestManager.Instance.GetQuestFromParent(null, mTrigger.templateHierarchy,
                new GSFSession.CallResponseHandler(GetQuestFromParent),
                new GSFSession.CallErrorHandler(GetQuestFromParentErrorHandler));
		}
		else {
			// Done already, just set as active.
			Debugger.Log("Switching active " + mTrigger.quest.playerQuestId);
			QuestManager.Instance.SetActiveQuest(mTrigger.quest);
			End();
		}
	}
	
	void GetQuestFromParent (GSFSession session, GSFResponseMessage message, GSFRequestMessage request, params object[] viewContext){
		
		GSFQuest template = ((GSFGetQuestFromParentSvc.GSFResponse)message.Body).quest;
		// A template without a spawn point is only logged, and loading continues.
		if (template.spawnPoint == null) {
			UnityEngine.Debug.LogError(" ------------  WE HAD PROBLEM ---------");
		}
		// The entry keyed by template oid stops a second load of a quest already being created.
		// When the key is present this handler does nothing further, and End is not called here.
		if(!MobquestController.creatingMobQuest.ContainsKey(template.oid)){
			Mobquest quest = new Mobquest();	
			quest.template = template;
			MobquestController.creatingMobQuest.Add(template.oid,quest);
			// The quest is passed as the callback parameter so HandleQuestDetails receives it.
			// Details are added before spawn items, and the spawn step is flagged as last in the
			// queue.
			LoadQueue questQueue = new LoadQueue("LoadQuestDetails" + quest.template.oid);
        	questQueue.mCallbackParam = quest;
            questQueue.mCallback = new LoadQueue.OnQueueFinished(HandleQuestDetails);
			LoadSpawnItems spawnQueue = new LoadSpawnItems(quest);
			spawnQueue.lastInQueue = true;
			questQueue.AddLoadCommand (new LoadQuestDetails (quest));
			questQueue.AddLoadCommand (spawnQueue);
		}
		
	}	
	
	void GetQuestFromParentErrorHandler (GSFSession session, GSFErrorMessage message, GSFRequestMessage request, params object[] viewContext){
		
			Debugger.Log("GetQuestFromParent failed with RC= " + message.ResultCode + " AC=" + message.AppCode + " ");
			GSFGetQuestFromParentSvc.GSFRequest gsfRequest = (GSFGetQuestFromParentSvc.GSFRequest)request.Body;
			
			// App code 276 is logged as a locked template. Both branches then mark the trigger as
			// no longer in progress and as locked.
			if (message.AppCode == 276) {
					Debugger.LogError("Template Locked - " + gsfRequest.parentHierarchy);
			}
			else {
					Debugger.LogError("Template - " + gsfRequest.parentHierarchy );
			}			
			
			mTrigger.inProgress = false;
			mTrigger.questLocked = true;
			
			// A QuestFailed notification carrying the player's oid and the quest id is sent only
			// when a quest is already known for this template hierarchy.
			GSFOID questId = QuestManager.Instance.QuestFromTemplateHierarchy(mTrigger.templateHierarchy);
			if (questId != null) {
				Notification mNotification = new Notification(new GSFOID(ClientManager.Instance.player.oid));
				mNotification.objectId2 = questId;
				mNotification.notificationType = NotificationTypes.QuestFailed; 
				
				QuestManager.Instance.EventFailedNotify(mNotification);
			}
			
            End();			
	}
	
	void  HandleQuestDetails(LoadQueue queue, bool wasCancelled, object param) {
		// If the game queue was disabled while details loaded, creation is skipped and End is not
		// called: the queue begins this item again when it resumes, which then builds the quest anew.
		if (!GamePlayQueue.Instance.queueEnabled) {
			Debugger.LogWarning("CreateTask: Abort due to GamePlayQueue state");
			// Removing the entry lets the rerun pass the creatingMobQuest check again and reload
			// the details.
			MobquestController.creatingMobQuest.Remove((param as Mobquest).template.oid);
			return;
		}
        // The quest is stored on the trigger only once it is being created, so a later Begin only
        // reactivates a created quest.
        mTrigger.quest = param as Mobquest;
		QuestManager.Instance.CreateQuest(mTrigger.quest.template.oid,
                        new GSFSession.CallResponseHandler(CreateQuestHandler),
                        new GSFSession.CallErrorHandler(CreateErrorHandler));
    }

 	private void CreateQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
      	GSFCreateQuestSvc.GSFResponse createResponse = (GSFCreateQuestSvc.GSFResponse)response.Body;
		
		// These server-assigned values must be copied before the quest is registered under its
		// playerQuestId.
		mTrigger.quest.isLocation = createResponse.isLocation;
		mTrigger.quest.playerQuestId = createResponse.playerQuestId;
		mTrigger.quest.subQuestMap = createResponse.subQuestMap;
		mTrigger.quest.parentLocationId = createResponse.parentLocationId;

		QuestManager.Instance.AddToQuestList(mTrigger.quest.playerQuestId,mTrigger.quest,true);
		End();
    }

    private void CreateErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext) {
        GSFCreateQuestSvc.GSFRequest mRequest = (GSFCreateQuestSvc.GSFRequest)request.Body;
        // After this failure mTrigger.quest is still set, so a later Begin takes the reactivate
        // branch instead of loading again.
        Debugger.LogError("Couldn't create quest " + mRequest.questID);
		End();
    }
	
	/// <summary>
	/// Only disabling sets the flag. Re-enabling the queue does not clear it.
	/// </summary>
	void OnGameQueueStateChange(bool enabled) {
		if (!enabled) {
			mCancelled = true;
		}
	}
}
