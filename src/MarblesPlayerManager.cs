using UnityEngine;

/// <summary>
/// The two shooter marbles: player 1 is the one with MarblesPlayerScript, player 2 (the computer)
/// the one with MarblesAIScript. Like the marbles, they are looked up by name on every query.
/// </summary>
public class MarblesPlayerManager : MarblesSingleton<MarblesPlayerManager>
{
	public static string player1Name = string.Empty;
	public static string player2Name = string.Empty;

	private int mCurrentPlayer = 1;

	public MarblesPlayerManager()
	{
	}

	/// <summary>
	/// Finds the two players in the scene; player 1 starts.
	/// </summary>
	public void OnStart()
	{
		MarblesPlayerScript player1 = Object.FindObjectOfType(typeof(MarblesPlayerScript)) as MarblesPlayerScript;
		if (player1 != null)
		{
			player1Name = player1.gameObject.name;
		}
		else
		{
			Debug.LogError("MarblesPlayerManager: player 1 not found");
		}

		MarblesAIScript player2 = Object.FindObjectOfType(typeof(MarblesAIScript)) as MarblesAIScript;
		if (player2 != null)
		{
			player2Name = player2.gameObject.name;
		}
		else
		{
			Debug.LogError("MarblesPlayerManager: player 2 not found");
		}

		mCurrentPlayer = 1;
	}

	public void OnUpdate()
	{
	}

	public GameObject GetPlayer1GameObject()
	{
		return string.IsNullOrEmpty(player1Name) ? null : GameObject.Find(player1Name);
	}

	public GameObject GetPlayer2GameObject()
	{
		return string.IsNullOrEmpty(player2Name) ? null : GameObject.Find(player2Name);
	}

	public bool IsPlayer1Moving()
	{
		return IsMoving(GetPlayer1GameObject());
	}

	public bool IsPlayer2Moving()
	{
		return IsMoving(GetPlayer2GameObject());
	}

	public bool IsAnyPlayerMoving()
	{
		return IsPlayer1Moving() || IsPlayer2Moving();
	}

	/// <summary>
	/// Passes the turn to the other player. Only player 1 aims with the arrow, so it is taken
	/// away on player 2's turn and given back on player 1's.
	/// </summary>
	public void SwitchPlayer()
	{
		mCurrentPlayer = mCurrentPlayer == 1 ? 2 : 1;

		GameObject player1 = GetPlayer1GameObject();
		if (player1 == null)
		{
			return;
		}
		MarblesArrowScript arrow = player1.GetComponent<MarblesArrowScript>();
		if (mCurrentPlayer == 2 && arrow != null)
		{
			Object.DestroyImmediate(arrow);
		}
		else if (mCurrentPlayer == 1 && arrow == null)
		{
			player1.AddComponent<MarblesArrowScript>();
		}
	}

	/// <summary>
	/// Same rule as the marbles: any velocity at all counts as moving.
	/// </summary>
	private bool IsMoving(GameObject player)
	{
		if (player == null)
		{
			return false;
		}
		Rigidbody body = player.GetComponent<Rigidbody>();
		return body != null && body.velocity != Vector3.zero;
	}
}
