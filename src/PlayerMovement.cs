using UnityEngine;

/// <summary>
/// Side-on movement of the player's character in the jump mini-games: left and right from the
/// horizontal axis while moving is allowed, with how far it is into a run for the animation blend.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	private static PlayerMovement mInstance;

	public float runSpeed = 5.0f;

	private bool mCanMove = true;
	private float mRunPercent = 0f;

	public static PlayerMovement getInstance()
	{
		return mInstance;
	}

	/// <summary>
	/// 0 when standing, 1 at full run.
	/// </summary>
	public float RunPercent
	{
		get { return mRunPercent; }
	}

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public void SetPlayerCanMove(bool canMove)
	{
		mCanMove = canMove;
		if (!canMove)
		{
			mRunPercent = 0f;
		}
	}

	void Update()
	{
		if (!mCanMove)
		{
			return;
		}
		float axis = Input.GetAxis("Horizontal");
		mRunPercent = Mathf.Clamp01(Mathf.Abs(axis));
		if (mRunPercent > 0f)
		{
			transform.position += new Vector3(axis * runSpeed * Time.deltaTime, 0f, 0f);
		}
	}
}
