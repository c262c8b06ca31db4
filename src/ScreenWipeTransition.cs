using UnityEngine;

/// <summary>
/// Queue step that runs a screen wipe and ends when it is done; the wipe object stays between a
/// wipe in and the following wipe out, which may remove it.
/// </summary>
public class ScreenWipeTransition : QueueableObject
{
	private Texture2D mTexture;
	private Texture2D mAlpha;
	private ScreenWipe.Direction mDirection;
	private float mTime;
	private iTween.EaseType mEase;
	private bool mDestroyWhenDone;
	private ScreenWipe mWipe;

	public ScreenWipeTransition(Texture2D texture, Texture2D alpha, ScreenWipe.Direction direction, float time, iTween.EaseType ease, bool destroyWhenDone)
	{
		mTexture = texture;
		mAlpha = alpha;
		mDirection = direction;
		mTime = time;
		mEase = ease;
		mDestroyWhenDone = destroyWhenDone;
	}

	public override void Begin()
	{
		GameObject go = GameObject.Find(ScreenWipe.OBJECT_NAME);
		if (go == null)
		{
			go = new GameObject(ScreenWipe.OBJECT_NAME);
			Object.DontDestroyOnLoad(go);
		}
		mWipe = go.GetComponent<ScreenWipe>();
		if (mWipe == null)
		{
			mWipe = go.AddComponent<ScreenWipe>();
		}
		mWipe.texture = mTexture;
		mWipe.alpha = mAlpha;
		mWipe.Wipe(mDirection, mTime, mEase);
		NotificationService<float>.AddListener("FrameUpdate", OnFrameUpdate);
	}

	private void OnFrameUpdate(float delta)
	{
		if (mWipe != null && mWipe.isRunning)
		{
			return;
		}
		NotificationService<float>.RemoveListener("FrameUpdate", OnFrameUpdate);
		if (mDestroyWhenDone && mWipe != null)
		{
			Object.Destroy(mWipe.gameObject);
		}
		End();
	}
}
