using UnityEngine;

/// <summary>
/// Renders one frame of a camera into a render texture, for a blurred copy of the screen.
/// </summary>
public class SnapShotManager
{
	private RenderTexture mTexture;
	private Camera mCamera;
	private RenderTexture mPreviousTarget;

	public SnapShotManager(RenderTexture texture, Camera camera)
	{
		mTexture = texture;
		mCamera = camera;
	}

	public void Capture()
	{
		if (mCamera == null || mTexture == null)
		{
			return;
		}
		mPreviousTarget = mCamera.targetTexture;
		mCamera.targetTexture = mTexture;
		mCamera.Render();
		mCamera.targetTexture = mPreviousTarget;
	}

	/// <summary>
	/// Lets go of the camera; the render texture stays the caller's.
	/// </summary>
	public void Destroy()
	{
		if (mCamera != null)
		{
			mCamera.targetTexture = mPreviousTarget;
		}
		mCamera = null;
		mTexture = null;
	}
}
