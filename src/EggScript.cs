/*
 * Moves one falling egg-drop object each frame: it falls, drifts with the wind unless past the
 * play boundary, spins by wind strength and is pinned to the mini-game object's z. It destroys
 * itself once the wind or its root is gone, and holds still while paused.
 */
using UnityEngine;

public class EggScript : MonoBehaviour 
{
    public bool IsRotten = false; 

	private float mEggRotationSpeed = 0.25f;
	private float mBucketZPosition;

	void Awake()
	{
		mBucketZPosition = MiniGameManager.Instance.FindMiniGameObject().transform.position.z;
	}
	// Update is called once per frame
	void Update () 
	{
		if(null == WindScript.Instance || null == WindScript.Instance.miniGameRoot)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		if(MiniGameManager.Instance.IsPaused)
		{
			return;
		}
		// Example: speed 0.5 at 60 fps falls 1.25 × 0.5 / 60 ≈ 0.0104 units a frame; the wind
		// drift below is per frame, not time-scaled.
		float tDiffPosY = 1.25f * Time.deltaTime * EggDropGameDifficultySettings.Instance.objectFallSpeed;
		
		//prevent horizontal movement if the egg is at the edge
		if (transform.position.x <= WindScript.Instance.miniGameRoot.position.x - PlayerScript.playerBoundary || transform.position.x >= WindScript.Instance.miniGameRoot.position.x + PlayerScript.playerBoundary) 
		{
			transform.position -= new Vector3(0f, tDiffPosY, 0f);
		}
		else 
		{
			transform.position -= new Vector3(WindScript.Instance.currentWindStrength, tDiffPosY, 0f);
		}
		
		float tRotVal = mEggRotationSpeed * WindScript.Instance.currentWindStrength * 100;		
		transform.Rotate(transform.localRotation.x + tRotVal, transform.localRotation.y + tRotVal, transform.localRotation.z);
		transform.position = new Vector3(transform.position.x, transform.position.y, mBucketZPosition);
	}
}
