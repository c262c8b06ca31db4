/*
 * Controls player 1's aiming arrow, which is found by name on every call. Update keeps the arrow
 * at player 1. In Player1Turn it resets the force scale and shows the arrow. In Player1PreShooting
 * it steps mForceScale back and forth between the min and max percent, at most once per
 * arrowScaleTimeInterval seconds, and stretches the arrow's z scale to match. In any other state
 * it hides the arrow.
 */
using UnityEngine;

public class MarblesArrowScript : MarblesScript
{
	public string arrowName = "Arrow1";
	public string arrowMeshName = "ArrowMesh1";
	public string arrowRenderName = "ArrowRender1";
	/// <summary>
	/// Amount added to mForceScale at each step; its sign sets the direction.
	/// </summary>
	int mForceScaleDirection = 1;
	int mForceScale = 1;
	public float arrowScaleTimeInterval = 0.02f;
	/// <summary>
	/// Time.time of the last step; it starts at 0.
	/// </summary>
	float mArrowScaleTimePre;
	

	public MarblesArrowScript()
	{

	}

	public int forceScale
	{
		get
		{
			return mForceScale;		
		}
	}

	public GameObject GetArrowObject()
	{
		GameObject obj = GameObject.Find (arrowName);
		
		if(obj == null)
		{
			UnityEngine.Debug.LogError("ArrowScript: Failed to find " + arrowName);
		}

		return obj;
	}

	public GameObject GetArrowMeshObject()
	{
		GameObject obj = GameObject.Find (arrowMeshName);
		
		if(obj == null)
		{
			UnityEngine.Debug.LogError("ArrowScript: Failed to find " + arrowMeshName);
		}
		
		return obj;		
	}

	
	public GameObject GetArrowRenderObject()
	{
		GameObject obj = GameObject.Find (arrowRenderName);
		
		if(obj == null)
		{
			UnityEngine.Debug.LogError("ArrowScript: Failed to find " + arrowRenderName);
		}
		
		return obj;		
	}

	public void EnableArrowMesh(bool enable)
	{
		GameObject render = this.GetArrowRenderObject ();
		if (render != null) {
						render.GetComponent<Renderer>().enabled = enable;
						return;
				}
		
		
	}
	
	public void FollowPlayer()
	{
		GameObject player = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();
		GameObject arrow = GetArrowObject();
		
		if(player != null && arrow != null)
		{
			arrow.transform.position = player.transform.position;
		}
	}

	public void RotateArrowDelta(Vector3 eulerAngle)
	{
		GameObject arrow = GetArrowObject();
		if(arrow != null)
		{
			 arrow.transform.eulerAngles = arrow.transform.eulerAngles + eulerAngle;
		}
	}

	public void Start()
	{
		// Overwritten with 1 once Player1Turn is seen.
		mForceScaleDirection = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript().shootingForceStepPercent;
	}
	
	public void Update()
	{
		FollowPlayer();

		if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1Turn) {
			this.mForceScale = 1;
			this.mForceScaleDirection = 1;

			GameObject arrow = GetArrowObject();
			if(arrow != null)
			{
				arrow.transform.localScale = new Vector3(1, 1, 1);
			}
			
			this.EnableArrowMesh(true);
		}
		else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1PreShooting) {
			GameObject arrow = GetArrowObject();
			if(arrow != null)
			{
				if(Time.time - this.mArrowScaleTimePre > this.arrowScaleTimeInterval)
				{
					MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();

					// The value bounces between the limits. With min 10, max 100 and step 5,
					// starting at 1, the first step flips the direction to +5 and the sequence
					// runs 6, 11 … 96, 101. At 101 the direction turns to -5.
					if(this.mForceScale >= scriptSetting.shootingForceMaxPercent)
					{
						this.mForceScaleDirection = -scriptSetting.shootingForceStepPercent;
					}
					
					if(this.mForceScale <= scriptSetting.shootingForceMinPercent)
					{
						this.mForceScaleDirection = scriptSetting.shootingForceStepPercent;
					}
					
					this.mForceScale = this.mForceScale + this.mForceScaleDirection;
					
					// Z scale is forceScale over max: a forceScale of 50 with max 100 gives 0.5.
					arrow.transform.localScale = new Vector3(1, 1, (float)this.forceScale / scriptSetting.shootingForceMaxPercent);
					
					this.mArrowScaleTimePre = Time.time;
				}
			}
		}
		else {
			// In every other state the arrow's renderer is turned off, while the arrow still
			// follows the player.
			EnableArrowMesh (false);		
		}
	 }
}
