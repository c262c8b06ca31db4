/*
 * Adds each frame's time to a running total in Update and, once the total passes length, sends a
 * true "TimerEnded"+notifyName notification on every later frame, because the total is never
 * reset.
 */
using UnityEngine;

public class RewardSequenceMonoTimer : MonoBehaviour
{	
	private float mCurrentLength;
	
	public float length = 20.0f;
	public string notifyName = string.Empty;
	
	public float currentTime {
		get { return mCurrentLength; }
	}

    private void Update()
    {
        mCurrentLength += Time.deltaTime;
        if (mCurrentLength > length)
        {
            NotificationService<bool>.Notify("TimerEnded" + notifyName, true);
        }
    }
	
}
