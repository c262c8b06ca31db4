/// <summary>
/// Plays the music of the intro's dressing screen (its "Sound" setting) while the screen is up;
/// DestroyAudio stops it when the player moves on.
/// </summary>

public class USDressZing : UIScript
{
	static USDressZing mInstance;

	string mSound;
	bool mPlaying = false;

	public static USDressZing Instance { get { return mInstance; } }

	public override void OnInit()
	{
		mInstance = this;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (!mPlaying && !string.IsNullOrEmpty(mSound) && SoundManager.Instance != null)
		{
			mPlaying = true;
			SoundManager.Instance.Play(mSound, 0f, true);
		}
	}

	/// <summary>
	/// Stop the music for good.
	/// </summary>

	public void DestroyAudio()
	{
		if (mPlaying && SoundManager.Instance != null) SoundManager.Instance.Stop(mSound);
		mSound = null;
		mPlaying = false;
	}

	public override void OnDestroy()
	{
		DestroyAudio();
		if (mInstance == this) mInstance = null;
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Sound")) mSound = node.AsString();
	}
}
