using UnityEngine;
using System.Collections;

/// <summary>
/// On a snapshot camera: once the camera has rendered its target (a copy of an avatar), copies
/// the picture into destTexture, hands it to notify, and removes the copy and the camera.
/// </summary>
public class SnapShot : MonoBehaviour
{
	public GameObject mTarget;
	public Texture2D destTexture;
	public AvatarAssets.OnSelfPortraitUpdate notify;

	void Start()
	{
		StartCoroutine(Capture());
	}

	private IEnumerator Capture()
	{
		yield return new WaitForEndOfFrame();
		Camera camera = GetComponent<Camera>();
		if (camera != null && camera.targetTexture != null && destTexture != null)
		{
			camera.Render();
			RenderTexture.active = camera.targetTexture;
			destTexture.ReadPixels(new Rect(0, 0, destTexture.width, destTexture.height), 0, 0);
			destTexture.Apply();
			RenderTexture.active = null;
			camera.targetTexture = null;
		}
		if (notify != null)
		{
			notify(destTexture);
		}
		Finish();
	}

	protected virtual void Finish()
	{
		if (mTarget != null)
		{
			Destroy(mTarget);
		}
		Destroy(gameObject);
	}
}
