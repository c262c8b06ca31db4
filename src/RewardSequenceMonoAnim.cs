/*
 * Adds each frame's delta time to a running count and passes it to an optional callback. From the
 * frame the count reaches length, every Update sends "AnimEnded" plus notifyName.
 */
using UnityEngine;

public class RewardSequenceMonoAnim : MonoBehaviour
{
	public float length = 20f;
	private float mCurrentLength = 0f;
	public string notifyName = string.Empty;

	public delegate void Callback(float deltaTime);
	public Callback callback = null;

	public float currentLength { get { return mCurrentLength; } }

	void Update()
	{
		if(mCurrentLength/ length >= 1.0f)
		{
			NotificationService<bool>.Notify("AnimEnded" + notifyName, true);
		}

		mCurrentLength += Time.deltaTime;

		if(callback != null)
		{
			callback(Time.deltaTime);
		}
	}

	public void OnDestroy()
	{
		// If the component is destroyed before length has passed, that notification is still sent.
		if(mCurrentLength <= length)
		{
			NotificationService<bool>.Notify("AnimEnded" + notifyName, true);
		}
	}
}
