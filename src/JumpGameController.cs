using UnityEngine;
using System.Collections;

/// <summary>
/// Skript for Jump-'n-Run Minigames without Level-Changes
/// </summary>
[AddComponentMenu("Scripts/MiniGame/Jump Game Controller")]
public class JumpGameController : MonoBehaviour 
{
    /// <summary>
    /// Interl variables
    /// </summary>
   
    //singleton instance
    private static JumpGameController instance;
	
	//animations for winning cut scene
	public AnimationClip celebrationAnimation;
	public AnimationClip celebrationAnimation2;
	public AnimationClip idleAfterCelebrationAnimation;
	
	public Vector3 winCameraOffset = new Vector3(0.85f, 0.15f, -0.5f);



    /// <summary>
    /// Public methods
    /// </summary>
   
    //============================================
	/// <summary>called initially</summary>
	//============================================
	void Start () 
	{
        // While this is still null, TaskCompleted skips the cut scene and ends the game directly.
        instance = this;
	}
	
    //============================================
	/// <summary>called every frame</summary>
	//============================================
	void Update () 
	{
	
	}

	/**
	*	TaskCompleted is called, when the player succeeds to 
	*   complete his task, in this case when he reached a
	*   new height in the level
	*/
    public static void TaskCompleted()
    {
        //just for case this was not used with the right prefab - win the game directly
        if (instance == null) 
		{
			// Ends the game as won, with no cut scene or camera move.
			MiniGameManager.Instance.EndGame(new object[] { true });
			return;
		}
		
		// Input stops first, then the animation coroutine starts and the camera offset changes,
		// all in the same frame.
		PausePlayerControl();
		instance.StartCoroutine(instance.AnimateCharacter());
		instance.TaskCompletedCameraSequence();
    }
	
	//============================================
	/// <summary>stop player character from receiving movement input</summary>
	//============================================
	private static void PausePlayerControl()
	{
		PlayerMovement.getInstance().SetPlayerCanMove(false);
	}
	
	//============================================
	/// <summary>play all character animations at the moment of task completion</summary>
	//============================================
	private IEnumerator AnimateCharacter()
	{
		
		CharacterAnimations ca = PlayerMovement.getInstance().gameObject.GetComponent<CharacterAnimations>();
		if (ca == null) { MiniGameManager.Instance.EndGame(new object[] { true }); yield break; }
		
		Animation animationTarget = ca.animationObject;
		if (animationTarget == null || celebrationAnimation == null) { MiniGameManager.Instance.EndGame(new object[] { true }); yield break; }
		
		
		//first animation
		if (animationTarget[celebrationAnimation.name] == null)
		{
			animationTarget.AddClip(celebrationAnimation, celebrationAnimation.name);
		}
		// Waits for the time PlayAnimation returns. ClampForever holds the last frame meanwhile.
		float waitTime = ca.PlayAnimation(celebrationAnimation.name, 0.1f, WrapMode.ClampForever);
		yield return new WaitForSeconds(waitTime);
		
		//(optional) second animation
		if (celebrationAnimation2 != null)
		{
			if (animationTarget[celebrationAnimation2.name] == null)
			{
				animationTarget.AddClip(celebrationAnimation2, celebrationAnimation2.name);
			}
			waitTime = ca.PlayAnimation(celebrationAnimation2.name, 0, WrapMode.ClampForever);
			yield return new WaitForSeconds(waitTime);
		}
		
		//end posture
		if (idleAfterCelebrationAnimation == null) { MiniGameManager.Instance.EndGame(new object[] { true }); yield break; }
		
		//loop the idle animation
		idleAfterCelebrationAnimation.wrapMode = WrapMode.Loop;
		
		if (animationTarget[idleAfterCelebrationAnimation.name] == null)
			{
				animationTarget.AddClip(idleAfterCelebrationAnimation, idleAfterCelebrationAnimation.name);
			}
		animationTarget.CrossFade(idleAfterCelebrationAnimation.name);
		
		//after the animations are done we call the default win method of MiniGameManager
		MiniGameManager.Instance.EndGame(new object[] { true });
	}
	
	//============================================
	/// <summary>move camera to get a good perspective on the character's winning arm movements</summary>
	//============================================
	private void TaskCompletedCameraSequence() 
	{
		//change camera position to on top of the character
		JumpGameCamera cam = JumpGameCamera.Instance;
		if (cam == null) { return; }
		cam.offset = winCameraOffset;
		
		//trigger catapult mode for next level - character is leaving the level now
		SideScrollIntroScript scis = gameObject.GetComponent<SideScrollIntroScript>();
		// Reached only when a JumpGameCamera instance exists.
		if (scis != null && celebrationAnimation != null) { scis.Win(celebrationAnimation.name); }
	}

	/**
	*	Standard Win method for all Minigames, might get changed
	*	to narrow down differring win conditions
	*/
	public static void Win()
	{
		// Same as TaskCompleted.
		TaskCompleted();
	}
}
