using UnityEngine;

/// <summary>
/// Makes a small task creature scurry about its starting point: it runs to a random spot within
/// radius, pauses, and runs again. Disabled (it stops) when its microgame begins.
/// </summary>
public class SkitteringNPC : MonoBehaviour
{
	public float radius = 2.0f;
	public float speed = 2.0f;
	public float pauseTime = 1.0f;

	private Vector3 mHome;
	private Vector3 mTarget;
	private float mPauseUntil;

	void Start()
	{
		mHome = transform.position;
		mTarget = mHome;
	}

	void Update()
	{
		if (Time.time < mPauseUntil)
		{
			return;
		}
		Vector3 toTarget = mTarget - transform.position;
		float step = speed * Time.deltaTime;
		if (toTarget.magnitude <= step)
		{
			transform.position = mTarget;
			Vector2 offset = Random.insideUnitCircle * radius;
			mTarget = new Vector3(mHome.x + offset.x, mHome.y, mHome.z + offset.y);
			mPauseUntil = Time.time + pauseTime;
			return;
		}
		transform.position += toTarget.normalized * step;
		transform.LookAt(new Vector3(mTarget.x, transform.position.y, mTarget.z));
	}
}
