using UnityEngine;
using System.Collections;

/// <summary>
/// A portrait of the object this is on (a player or a world object) for its radial menu: a camera
/// placed in front of it renders it once, and the picture is handed to the menu.
/// </summary>
public class SnapShotProjection : MonoBehaviour
{
	public delegate void ProjectionCallback(Texture2D snapshot);

	public GSFOID playerId;

	private const int cSize = 128;

	public void CreateProjection(string maskName, Rect screenRect, ProjectionCallback callback)
	{
		StartCoroutine(Project(screenRect, callback));
	}

	private IEnumerator Project(Rect screenRect, ProjectionCallback callback)
	{
		int width = screenRect.width > 0 ? (int)screenRect.width : cSize;
		int height = screenRect.height > 0 ? (int)screenRect.height : cSize;

		GameObject cameraObj = new GameObject("SnapShotProjection Camera");
		Camera camera = cameraObj.AddComponent<Camera>();
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
		camera.transform.position = transform.position + transform.forward * 3.0f + Vector3.up * 1.0f;
		camera.transform.LookAt(transform.position + Vector3.up * 0.5f);
		RenderTexture target = new RenderTexture(width, height, 24);
		camera.targetTexture = target;

		yield return new WaitForEndOfFrame();

		camera.Render();
		RenderTexture.active = target;
		Texture2D snapshot = new Texture2D(width, height);
		snapshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		snapshot.Apply();
		RenderTexture.active = null;
		camera.targetTexture = null;
		target.Release();
		Destroy(cameraObj);

		if (callback != null)
		{
			callback(snapshot);
		}
		Destroy(this);
	}
}
