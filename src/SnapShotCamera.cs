using UnityEngine;

/// <summary>
/// The self-portrait snapshot: like SnapShot, but the camera object is left for its owner, who
/// knows it by name, to remove; only the avatar copy goes.
/// </summary>
public class SnapShotCamera : SnapShot
{
	protected override void Finish()
	{
		if (mTarget != null)
		{
			Destroy(mTarget);
		}
		Camera camera = GetComponent<Camera>();
		if (camera != null)
		{
			camera.enabled = false;
		}
	}
}
