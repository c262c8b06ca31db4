/*
 * Lifts the curse effect in a multiplayer quest, either on a remote synced player or on the local
 * player. InitAbility sends an "UnCurseSuggestion" sync action only when the target participant is
 * in the None state. UncursePlayer clears a remote player's zombie walk animation, effects and
 * eyes, then spawns the "UnCursed" quest effect and resets the participant. UncurseSelf restores
 * local controls, resets the local participant, optionally broadcasts "UnFreeze", cancels
 * auto-unfreeze, and plays the same effect with a sound.
 */
using UnityEngine;

internal class UncurseAbility
{
	public static readonly string sAnimationName = "zombieWalk";

	public static float autoUnfreezeTimer = 5f;
	
	public void InitAbility(GSFOID questID, GSFOID playerID)
	{
		

		MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
        
		// The participants indexer assumes playerID is already in the quest. A participant in the
		// None state is the only case that sends the suggestion.
		if (quest != null && quest.participants[playerID].participantState == ParticipantState.None)
		{
		SyncManager.Instance.SyncActionNotify(questID, playerID, null, "UnCurseSuggestion", null, null, null, false, false, null, null);
		}
	}

	public static void UncursePlayer(GSFOID playerId)
	{
		Debug.LogError("UncursePlayer ");
		
		GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());

		// A missing sync player stops everything here, so no animation, effect or participant
		// state changes.
		if(syncPlayer == null) 
		{		
			Debug.LogError("sync player was not found for oid : " + playerId.ToString());
			return;
		}
      
		SyncMoveController syncMoveController = syncPlayer.GetComponent<SyncMoveController>();

		//stop walking anim
		syncMoveController.animationObject.Stop(sAnimationName);

		//Turn off zombieWalk anim
		syncMoveController.animationObject[sAnimationName].layer = 1;


		// This looks for the "PlayerFrozenEffects" child on the remote player, while UncurseSelf
		// removes "PlayerCursedEffects" on the local one.
		Transform cursedEffect = syncPlayer.transform.FindChild("PlayerFrozenEffects");
		if (cursedEffect != null)
		{
			Object.Destroy(cursedEffect.gameObject);
		}


		Transform zombieEyes = AvatarManager.FindTransformInChildren(syncPlayer.transform, "ZombieZing_Eyes");
		if (zombieEyes != null)
		{
			Object.Destroy(zombieEyes.gameObject);
		}

		MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
		
		// Without the "UnCursed" asset the method returns here, so the participant state below is
		// left unchanged.
		if (quest == null || !quest.questAssets.ContainsKey("UnCursed"))
		{
			Debugger.LogError("UnCursed effect not loaded!");
			return;
		}
		
		
		GameObject effectGameObject =  Object.Instantiate(quest.questAssets["UnCursed"]);
		effectGameObject.name = "UncursedEffect";
		effectGameObject.transform.parent = syncMoveController.transform;
		effectGameObject.transform.localPosition = new Vector3(0, 0, 0);


		if(quest != null && quest.participants.ContainsKey(playerId))
		{
			quest.participants[playerId].ChangeState(ParticipantState.None, quest);
		}
		
	}
	
	public static void UncurseSelf(bool syncNotify)
	{
		// Input and UI pause are released first, before any quest check, so control comes back
		// even when the early returns below are taken.
		PlayerController.IsUIPaused = false;
		PlayerController.ignoreInput = false;
        var curse = PlayerController.Instance.gameObject.GetComponentInChildren<CursedZing>();
        if (curse != null)
        {
            curse.RestorePlayerControls();
        }
		
		MultiplayerQuest multiplayerQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;

		//If this person didn't receive a power up then don't fire off an uncurse
		if(multiplayerQuest == null || !multiplayerQuest.participants.ContainsKey(ClientManager.Instance.player.oid)) 
			return;

		// A participant already in None gets no state change, broadcast or effect.
		if (multiplayerQuest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.None)
			return;
		
		if(multiplayerQuest != null)
		{
			multiplayerQuest.participants[ClientManager.Instance.player.oid].ChangeState(ParticipantState.None, multiplayerQuest);

			if (syncNotify)
			{
				// The broadcast names "UnFreeze", the same action that UnfreezeAbility sends.
				SyncManager.Instance.SyncActionNotify(multiplayerQuest.playerQuestId, null, null, "UnFreeze", null, null, null, true, false, null, null);
			}
		}
		
		//stop any auto unfreeze coroutine that might be in effect.
		AutoUnfreeze autoUnfreeze = PlayerController.Instance.gameObject.GetComponent<AutoUnfreeze>();
		
		if(autoUnfreeze != null) 
		{
			// Coroutines are stopped before RestoreState and removal, so a pending auto-unfreeze
			// cannot run after this.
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
				// Only Animation components named "playerAnimation" are reset; others keep their
				// state.
				if (currentAnimationComponent.name.Equals("playerAnimation"))
				{
					
					Animation playerAnimation = currentAnimationComponent;
					
					playerAnimation.Stop (sAnimationName);	
					playerAnimation[sAnimationName].layer = 1;	
				}
			}
		}
		
		Transform cursedEffect = PlayerController.Instance.transform.FindChild("PlayerCursedEffects");
		if (cursedEffect != null)
		{
			Object.Destroy(cursedEffect.gameObject);
		}
		
		//remove zombie eyes
		Transform zombieEyes = AvatarManager.FindTransformInChildren(PlayerController.Instance.transform, "ZombieZing_Eyes");
		if (zombieEyes != null)
		{
			Object.Destroy(zombieEyes.gameObject);
		}
		
		// Returning here skips the effect and the sound, but state, controls and visuals have
		// already been restored.
		if (!multiplayerQuest.questAssets.ContainsKey("UnCursed"))
		{
			Debugger.LogError("UnCursed effect not loaded!");
			return;
		}
		
		
		GameObject effectGameObject =  Object.Instantiate(multiplayerQuest.questAssets["UnCursed"]);
		effectGameObject.name = "UncursedEffect";
		effectGameObject.transform.parent = PlayerController.Instance.transform;
		effectGameObject.transform.localPosition = new Vector3(0, 0, 0);


		AudioClip unfreezeSound = SoundManager.Instance.GetClip( "SFX_space_game_unfrozen");
		if(unfreezeSound != null)
		{
			SoundManager.Instance.Play(unfreezeSound, SoundManager.VolumeSource.Sounds, false);
		}


	}


}
