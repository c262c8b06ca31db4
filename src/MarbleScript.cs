/*
 * Per-frame scoring for a normal marble; having this component is what MarbleManager treats as a
 * normal marble. Each Update compares the marble's height with two thresholds from the game
 * settings. Below marblePositionDisappearing, during a shooting phase, the marble is removed
 * through MarbleManager and the shooting player gets the spark score or the normal score.
 * Otherwise, below stageLevelHeight, it gets a MessageBoardScript once, carrying the points it
 * would be worth.
 */
using System.Linq;
using UnityEngine;

public class MarbleScript : MarblesScript
{
	public MarbleScript()
	{
	}
	
	public void Start()
	{
	}

	/// <summary>
	/// Returns true only when the marble lies within circularPlayGroundRadius of the object named
	/// PlayArea. It returns false when outside that radius or when the settings or PlayArea are
	/// missing.
	/// </summary>
	bool IsOutOfPlayArea()
	{
		if(this.gameObject == null)
		{
			return false;		
		}

		MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();

		if(scriptSetting == null)
		{
			return false;		
		}

		GameObject table = GameObject.Find("PlayArea");
		if(table == null)
		{
			return false;		
		}

		float distance = (gameObject.transform.position - table.transform.position).magnitude;
		if(distance > scriptSetting.circularPlayGroundRadius)
		{
			return false;
		}

		return true;
	}
	
	bool HasScript<T>() where T : MarblesScript
	{
		if(this.gameObject == null)
		{
			return false;		
		}

		return (this.gameObject.GetComponent<T>() != null) ? true : false;

	}

	bool IsSparkMarble()
	{
		return HasScript<MarbleSparkScript>();
	}
	

	public void Update()
	{
		MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();

		if(scriptSetting == null)
		{
			return;		
		}

		if(gameObject.transform.position.y < scriptSetting.marblePositionDisappearing)
		{
			// Removal happens only in a shooting phase; in any other phase the marble stays and is
			// checked again next frame.
			if(MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1Shooting)
			{
				// remove from manager
				MarblesSingleton<MarbleManager>.Instance.RemoveMarble(this.gameObject);
				
				// This check runs after RemoveMarble, but Destroy is deferred, so the spark
				// component is still present here.
				if(IsSparkMarble())
				{
					MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer1(scriptSetting.scoreSparkMarble);
				}
				else
				{
					MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer1(scriptSetting.scoreNormalMarble);
				}
			}
			else if(MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player2Shooting)
			{
				// remove from manager
				MarblesSingleton<MarbleManager>.Instance.RemoveMarble(this.gameObject);
				
				if(IsSparkMarble())
				{
					MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer2(scriptSetting.scoreSparkMarble);
				}
				else
				{
					MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer2(scriptSetting.scoreNormalMarble);
				}
			}
		}
		else if(gameObject.transform.position.y < scriptSetting.stageLevelHeight)
		{
			MessageBoardScript script = this.gameObject.GetComponent<MessageBoardScript>();
			// The component is added only once; on later frames the existing one is found and its
			// points are left unchanged.
			if(script == null)
			{
				script = this.gameObject.AddComponent<MessageBoardScript>();
				if(IsSparkMarble())
				{
					script.points = scriptSetting.scoreSparkMarble;
				}
				else
				{
					script.points = scriptSetting.scoreNormalMarble;
				}
			}
		}

	}

	public void OnCollisionEnter(Collision collision)
	{
	}
		
}
