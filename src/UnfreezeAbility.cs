/*
 * Lifts the freeze effect in a multiplayer quest for a remote synced player or for the local
 * player. It follows UncurseAbility but uses the "nixed001" animation, the "PlayerFrozenEffects"
 * child and the "UnFreeze" quest asset. InitAbility sends "UnFreezeSuggestion" only when the
 * target participant is in None. UnfreezePlayer resets a remote player's visuals and state before
 * spawning the effect. UnFreezeSelf resets the local participant, optionally broadcasts
 * "UnFreeze", cancels auto-unfreeze, unpauses, and plays the effect with a sound.
 */
using UnityEngine;

internal class UnfreezeAbility
{
	public static readonly string sAnimationName = "nixed001";

	public static float autoUnfreezeTimer = 5f;
	
	public void InitAbility(GSFOID questID, GSFOID playerID)
	{
		
		MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
        
		// The indexer assumes playerID is already a participant. A None state is the only case
		// that sends the suggestion.
		if (quest != null && quest.participants[playerID].participantState == ParticipantState.None)
		{
		SyncManager.Instance.SyncActionNotify(questID, playerID, null, "UnFreezeSuggestion", null, null, null, false, false, null, null);
		}
	}

	public static void UnfreezePlayer(GSFOID playerId)
	{
		
		GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());

		if(syncPlayer == null) 
		{		
			Debug.LogError("sync player was not found for oid : " + playerId.ToString());
			return;
		}
      
		SyncMoveController syncMoveController = syncPlayer.GetComponent<SyncMoveController>();

		//stop animation layer
		syncMoveController.animationObject.Stop(sAnimationName);

		//Turn off the layer for animation
		syncMoveController.animationObject[sAnimationName].layer = 1;

		//Destroy the frozen effect attached to the ship
		Transform frozenEffect = syncPlayer.transform.FindChild("PlayerFrozenEffects");
		if (frozenEffect != null)
		{
			Object.Destroy(frozenEffect.gameObject);
		}

		// Unlike UncursePlayer, the participant state is reset before the asset check, so a
		// missing "UnFreeze" asset still leaves the player in None.
		MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
		
		if(quest != null && quest.participants.ContainsKey(playerId))
		{
			quest.participants[playerId].ChangeState(ParticipantState.None, quest);
		}
		
		// A key that is present with a null value also counts as not loaded, so Instantiate is
		// never given null.
		if (quest == null || !quest.questAssets.ContainsKey("UnFreeze") || quest.questAssets["UnFreeze"] == null)
		{
			Debugger.LogError("Denix effect not loaded or has been unloaded!");
			return;
		}
		
		GameObject effectGameObject =  Object.Instantiate(quest.questAssets["UnFreeze"]);
		effectGameObject.name = "UnfrozenEffect";
		effectGameObject.transform.parent = syncMoveController.transform;
		effectGameObject.transform.localPosition = new Vector3(0, 0, 0);

	}
	
	/// <summary>
	/// IsUIPaused is cleared only after the participant checks pass, so an early return leaves the
	/// pause flag as it was.
	/// </summary>
	public static void UnFreezeSelf(bool syncNotify)
	{
		
		MultiplayerQuest multiplayerQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;

		//If this person didn't receive a power up then don't fire off an unfreeze
		if(multiplayerQuest == null || !multiplayerQuest.participants.ContainsKey(ClientManager.Instance.player.oid)) 
			return;

		// A local participant already in None returns without broadcasting, so repeated calls send
		// "UnFreeze" at most once per state change.
		if (multiplayerQuest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.None)
			return;
		
		if(multiplayerQuest != null)
		{
			multiplayerQuest.participants[ClientManager.Instance.player.oid].ChangeState(ParticipantState.None, multiplayerQuest);

			if (syncNotify)
			{
				SyncManager.Instance.SyncActionNotify(multiplayerQuest.playerQuestId, null, null, "UnFreeze", null, null, null, true, false, null, null);
			}
		}
		
		//stop any auto unfreeze coroutine that might be in effect.
		AutoUnfreeze autoUnfreeze = PlayerController.Instance.gameObject.GetComponent<AutoUnfreeze>();
		
		if(autoUnfreeze != null) 
		{
			// Coroutines are stopped first, so a pending auto-unfreeze cannot fire after its
			// component state is restored and removed.
			autoUnfreeze.StopAllCoroutines ();
			autoUnfreeze.RestoreState();
			Object.Destroy (autoUnfreeze);
		}
		
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.UnpauseGame();
		
		if(PlayerController.Instance != null)
		{
			var animationComponents = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();
			foreach(Animation currentAnimationComponent in animationComponents)
			{
				if (currentAnimationComponent.name.Equals("playerAnimation"))
				{
					
					Animation playerAnimation = currentAnimationComponent;
					
					playerAnimation.Stop (sAnimationName);	
					playerAnimation[sAnimationName].layer = 1;	
				}
			}
		}
		
		Transform frozenEffect = PlayerController.Instance.transform.FindChild("PlayerFrozenEffects");
		if (frozenEffect != null)
		{
			Object.Destroy(frozenEffect.gameObject);
		}
		
		// By this point state, pause and visuals are already reset, so a missing asset skips only
		// the effect and the sound.
		if (!multiplayerQuest.questAssets.ContainsKey("UnFreeze") || multiplayerQuest.questAssets["UnFreeze"] == null)
		{
			Debugger.LogError("Denix effect not loaded!");
			return;
		}
		 
		GameObject effectGameObject =  Object.Instantiate(multiplayerQuest.questAssets["UnFreeze"]);
		effectGameObject.name = "UnfrozenEffect";
		effectGameObject.transform.parent = PlayerController.Instance.transform;
		effectGameObject.transform.localPosition = new Vector3(0, 0, 0);

		// The sound plays only if the clip is found; a missing clip is skipped without any log.
		AudioClip unfreezeSound = SoundManager.Instance.GetClip( "SFX_space_game_unfrozen");
		if(unfreezeSound != null)
		{
			SoundManager.Instance.Play(unfreezeSound, SoundManager.VolumeSource.Sounds, false);
		}
	}
}
