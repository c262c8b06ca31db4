using UnityEngine;

/// <summary>
/// A full-screen wipe with a texture: wipeIn covers the screen, wipeOut uncovers it, over a time
/// and with an ease. The alpha texture, when given, is drawn over the wipe texture.
/// </summary>
public class ScreenWipe : MonoBehaviour
{
	public enum Direction
	{
		wipeIn,
		wipeOut
	}

	public const string OBJECT_NAME = "_ScreenWipe";

	public Texture2D texture;
	public Texture2D alpha;

	private float mCover = 0f;
	private float mFrom = 0f;
	private float mTo = 0f;
	private float mTime = 0f;
	private float mDuration = 0f;
	private iTween.EaseType mEase = iTween.EaseType.linear;
	private bool mRunning = false;

	public bool isRunning
	{
		get { return mRunning; }
	}

	public void Wipe(Direction direction, float time, iTween.EaseType ease)
	{
		mFrom = mCover;
		mTo = direction == Direction.wipeIn ? 1f : 0f;
		mTime = 0f;
		mDuration = time;
		mEase = ease;
		mRunning = true;
	}

	void Update()
	{
		if (!mRunning)
		{
			return;
		}
		mTime += Time.deltaTime;
		float t = mDuration > 0f ? Mathf.Clamp01(mTime / mDuration) : 1f;
		if (mEase != iTween.EaseType.linear)
		{
			// Eased in and out, like the quart curves the callers ask for.
			t = t * t * (3f - 2f * t);
		}
		mCover = Mathf.Lerp(mFrom, mTo, t);
		if (mTime >= mDuration)
		{
			mCover = mTo;
			mRunning = false;
		}
	}

	void OnGUI()
	{
		if (mCover <= 0f || texture == null)
		{
			return;
		}
		float width = Screen.width * mCover;
		GUI.DrawTexture(new Rect(0f, 0f, width, Screen.height), texture);
		if (alpha != null)
		{
			GUI.DrawTexture(new Rect(width - alpha.width, 0f, alpha.width, Screen.height), alpha);
		}
	}
}
