using UnityEngine;

/// <summary>
/// Queue step that fades the screen to black and ends once it is black; the fade clears by itself
/// while the next steps run.
/// </summary>
public class AutoFadeTransition : QueueableObject
{
	public float fadeTime = 1.0f;

	private AutoFade mFade;

	public AutoFadeTransition()
	{
	}

	public override void Begin()
	{
		NotificationService<AutoFade>.AddListener("AutoFadeEvent", HandleFadeComplete);
		GameObject go = new GameObject("AutoFade");
		Object.DontDestroyOnLoad(go);
		mFade = go.AddComponent<AutoFade>();
		mFade.fadeTime = fadeTime;
	}

	private void HandleFadeComplete(AutoFade fade)
	{
		if (fade != mFade)
		{
			return;
		}
		NotificationService<AutoFade>.RemoveListener("AutoFadeEvent", HandleFadeComplete);
		End();
	}
}
