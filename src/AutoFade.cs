using UnityEngine;
using System.Collections;

/// <summary>
/// Darkens the whole screen over fadeTime, reports "AutoFadeEvent" at black, then clears it again
/// over the same time and removes itself.
/// </summary>
public class AutoFade : MonoBehaviour
{
	public float fadeTime = 1.0f;
	public Color color = Color.black;

	private float mAlpha = 0f;
	private Texture2D mTexture;

	void Start()
	{
		mTexture = new Texture2D(1, 1);
		mTexture.SetPixel(0, 0, Color.white);
		mTexture.Apply();
		StartCoroutine(Fade());
	}

	private IEnumerator Fade()
	{
		float time = 0f;
		while (time < fadeTime)
		{
			time += Time.deltaTime;
			mAlpha = fadeTime > 0f ? Mathf.Clamp01(time / fadeTime) : 1f;
			yield return null;
		}
		mAlpha = 1f;
		NotificationService<AutoFade>.Notify("AutoFadeEvent", this);

		time = 0f;
		while (time < fadeTime)
		{
			time += Time.deltaTime;
			mAlpha = fadeTime > 0f ? 1f - Mathf.Clamp01(time / fadeTime) : 0f;
			yield return null;
		}
		Destroy(gameObject);
	}

	void OnGUI()
	{
		if (mTexture == null || mAlpha <= 0f)
		{
			return;
		}
		Color previous = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, mAlpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), mTexture);
		GUI.color = previous;
	}
}
