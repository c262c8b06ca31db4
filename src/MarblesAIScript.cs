/*
 * Drives player 2 as a computer opponent. On every frame of Player2Turn it aims at the normal
 * marble nearest player 2 and pushes player 2 with a random share of the maximum force. It then
 * switches the camera to follow player 2 and stores the force in finalInverseForce for collision
 * recoil. In Player2Shooting it clears the shooting flag. If the object named player2Name falls
 * below y = 0, it is moved to a new random position and brought to rest.
 */
using System;
using UnityEngine;

public class MarblesAIScript : MarblesCharacterBaseScript {
	[HideInInspector]
	public bool shooting;

	/// <summary>
	/// Static, so every instance draws from one shared, once-seeded generator.
	/// </summary>
	static System.Random mRandom = new System.Random ();

	public MarblesAIScript ()
	{
	}

	public void OnCollisionEnter(Collision collision)
	{
		if(MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(collision.gameObject))
		{
			// Pushes this character back with 10% more than its last shot force; a 500 shot gives
			// a 550 recoil.
			this.ApplyInverseForceForCollisionObject(collision
			                                         , this.finalInverseForce * 1.1f);
		}
	}
	
	public void Start()
	{
	}

	public GameObject GetNearestMarble()
	{
		GameObject player = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer2GameObject();
		if(player == null)
		{
			UnityEngine.Debug.LogError("AIScript: Failed to find player 2");
			return null;
		}

		GameObject target = null;
		// Same search as MarbleManager.GetNearestNormalMarble, measured from player 2's position.
		float maxDistance = 9999999f;
	
		foreach(string marbleName in MarblesSingleton<MarbleManager>.Instance.marbleNames)
		{
			GameObject candidate = GameObject.Find(marbleName);
			if(MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(candidate))
			{
				float distance = (player.transform.position - candidate.transform.position).magnitude;
				if(distance < maxDistance)
				{
					target = candidate;
					maxDistance = distance;
				}
			}
		}

		return target;
	}

	public void Update()
	{
		GameObject playerObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer2GameObject();
		if(playerObject == null)
		{
			return;		
		}

		// Force is added on every frame the status stays Player2Turn.
		if(MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2Turn)
		{
			GameObject target = GetNearestMarble();
			if(target != null)
			{
				Vector3 direction = (target.transform.position - playerObject.transform.position).normalized;
				
				MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();
				// Random.Next excludes its upper bound, and the float cast avoids integer
				// division. With min 20, max 100 and max force 1000, percent ranges from 0.20 to
				// 0.99, so the force ranges from 200 to 990.
				float percent = (float)mRandom.Next(scriptSetting.shootingForceMinPercent, scriptSetting.shootingForceMaxPercent) / scriptSetting.shootingForceMaxPercent;
				float shootingForce = scriptSetting.maxShootingForce * percent;
				
				playerObject.GetComponent<Rigidbody>().AddForce(direction * shootingForce);
				MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(playerObject.transform);
				
				this.finalInverseForce = shootingForce;
				this.shooting = true;
			}
		}
		else if(MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2Shooting)
		{
			this.shooting = false;
		}		


		if(gameObject.transform.position.y < 0 && gameObject.name == MarblesPlayerManager.player2Name)
		{
			gameObject.transform.position = MarblesSingleton<MarblesHelperManager>.Instance.GenerateMarbleRandomPosition();
			gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

}
