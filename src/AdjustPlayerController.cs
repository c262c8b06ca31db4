using UnityEngine;

/// <summary>
/// Used to adjust the player controllers state. Can't set in LoadAvatarCommand because we sometimes skip loading a player and keep controls
/// </summary>
public class AdjustPlayerController : QueueableObject
{	
	PlayerControllerState mNewState;
	
	public AdjustPlayerController(PlayerControllerState newState)
	{
		mNewState = newState;
	}
	
	public override void Begin()
	{
		PlayerController.Instance.ApplyControllerState(mNewState);
		End();
	}
	
}
