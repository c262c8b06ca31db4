using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the enabled level-design scripts (by script name) and the player's interaction
/// with them: the script the player is seated in, the claimed animation colliders, the task item
/// pickup state and the NPC background music.
/// </summary>
public class LDScriptManager
{
	public enum TaskItemState
	{
		Default,
		PickupDisabled,
		MaxReached,
		MaxPackTaken
	}

	public static readonly LDScriptManager Instance = new LDScriptManager();

	/// <summary>
	/// Enabled scripts by scriptName; TriggerScript's "*object:script" lookups search it.
	/// </summary>
	public Dictionary<string, List<LDScript>> _ldscripts = new Dictionary<string, List<LDScript>>();

	public bool playerMounted = false;
	public bool playerInteracting = false;
	public LDAnimation interactingScript;
	public TaskItemState taskItemState = TaskItemState.Default;
	public bool RewardSequenceBGMPlaying = false;

	private HashSet<string> mUsedAnimationColliders = new HashSet<string>();
	private string mPlayerAnimationCollider;
	private AudioSource mNPCBGMAudioSource;

	protected LDScriptManager()
	{
	}

	public void AddLDScript(LDScript script)
	{
		List<LDScript> scripts;
		if (!_ldscripts.TryGetValue(script.scriptName, out scripts))
		{
			scripts = new List<LDScript>();
			_ldscripts[script.scriptName] = scripts;
		}
		if (!scripts.Contains(script))
		{
			scripts.Add(script);
		}
	}

	public void RemoveLDScript(LDScript script)
	{
		List<LDScript> scripts;
		if (_ldscripts.TryGetValue(script.scriptName, out scripts))
		{
			scripts.Remove(script);
			if (scripts.Count == 0)
			{
				_ldscripts.Remove(script.scriptName);
			}
		}
	}

	/// <summary>
	/// A trigger may start its scripts unless the player is busy with another interaction; the
	/// trigger of the script the player is in stays valid.
	/// </summary>
	public bool IsInteractionValid(LDSimpleTrigger trigger)
	{
		if (!playerInteracting && !playerMounted)
		{
			return true;
		}
		return interactingScript != null && interactingScript.triggerParent == trigger;
	}

	/// <summary>
	/// Seating starts (or ends) the player's interaction with an animation script.
	/// </summary>
	public void SetPlayerInteraction(LDAnimation script, bool interacting)
	{
		if (interacting)
		{
			interactingScript = script;
			playerInteracting = true;
			playerMounted = true;
			mPlayerAnimationCollider = script.GetGameObjectPath();
		}
		else if (interactingScript == script)
		{
			interactingScript = null;
			playerInteracting = false;
			playerMounted = false;
			mPlayerAnimationCollider = null;
		}
	}

	/// <summary>
	/// Stands the player up from the seat script on the given object (or below it).
	/// </summary>
	public void PlayerStandUp(GameObject go)
	{
		if (interactingScript == null || go == null)
		{
			return;
		}
		foreach (LDAnimation anim in go.GetComponentsInChildren<LDAnimation>())
		{
			if (anim == interactingScript)
			{
				anim.PlayerStandUp();
				return;
			}
		}
	}

	/// <summary>
	/// Ends whatever interaction the player is in.
	/// </summary>
	public void StopPlayerInteraction()
	{
		if (interactingScript != null)
		{
			interactingScript.PlayerStandUp();
		}
		EnablePlayerControls();
	}

	public void EnablePlayerControls()
	{
		playerInteracting = false;
	}

	/// <summary>
	/// Claims an animation collider path; false if another script already holds it.
	/// </summary>
	public bool AddUsedAnimationCollider(string path)
	{
		return mUsedAnimationColliders.Add(path);
	}

	public bool IsUsedAnimationCollider(string path)
	{
		return mUsedAnimationColliders.Contains(path);
	}

	public void RemoveUsedAnimationCollider(string path)
	{
		mUsedAnimationColliders.Remove(path);
	}

	/// <summary>
	/// Releases the collider the local player is seated on (when leaving a zone).
	/// </summary>
	public void RemoveUsedAnimationPlayerCollider()
	{
		if (mPlayerAnimationCollider != null)
		{
			mUsedAnimationColliders.Remove(mPlayerAnimationCollider);
			mPlayerAnimationCollider = null;
		}
	}

	public void SetItemBehaviourEditMode(GameObject placeableObject, bool editMode)
	{
		if (placeableObject == null)
		{
			return;
		}
		foreach (LDItemBehaviour behaviour in placeableObject.GetComponentsInChildren<LDItemBehaviour>(true))
		{
			behaviour.SetEditMode(editMode);
		}
	}

	public void SetNPCBGMAudioSource(AudioSource source)
	{
		mNPCBGMAudioSource = source;
	}

	public AudioSource GetNPCBGMAudioSource()
	{
		return mNPCBGMAudioSource;
	}

	public void MuteNPCBGMAudioSource(bool mute)
	{
		if (mNPCBGMAudioSource != null)
		{
			mNPCBGMAudioSource.mute = mute;
		}
	}

	public void CleanUp()
	{
		_ldscripts.Clear();
		mUsedAnimationColliders.Clear();
		mPlayerAnimationCollider = null;
		interactingScript = null;
		playerMounted = false;
		playerInteracting = false;
		taskItemState = TaskItemState.Default;
		RewardSequenceBGMPlaying = false;
		mNPCBGMAudioSource = null;
	}
}
