/*
 * Added to the glider on a nix hit. Awake disables glider control, and Update restores it after
 * controlDisabledTime. Meanwhile the object rocks around its right axis with shrinking,
 * alternating swings, each slerped over timePerShake. After the last swing it returns to the
 * original rotation and removes itself.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
	public float angle = 20f;
	public float time = 2f;
	public float controlDisabledTime = 0.1f;
	public int numberOfShakes = 6;
	private float timePerShake;
	private int shakeIndex;
	
	private Quaternion original;
	private Quaternion from;
	private Quaternion to;
	private float endTime;

	private float controlTime;
	private bool controlRestored = false;

	void Awake() {
		GameLogic.instance.glider.EnableControl(false);
		original = transform.rotation;
		controlTime = Time.time + controlDisabledTime;
		SetNextAngle();
	}
	
	void Update() {
		if (!controlRestored && Time.time >= controlTime) {
			controlRestored = true;
			GameLogic.instance.glider.EnableControl(true);
		}

		float delta = 1f - ((endTime - Time.time) / timePerShake);
		
		if(delta > 1f) {
			if (shakeIndex == numberOfShakes) {
				transform.rotation = original;
				Destroy(this);
			}else{
				transform.rotation = to;
				SetNextAngle();
			}
		}else{
			transform.rotation = Quaternion.Slerp(from, to, delta);
		}
	}
	
	private void SetNextAngle() {
		// Each swing is shortened by 10% of the previous duration times the swing index: with the
		// defaults the first lasts 2/6 ≈ 0.333 s and the second 0.333 − 0.0333 = 0.3 s.
		timePerShake = (time / (numberOfShakes)) - (timePerShake * 0.1f * shakeIndex);
		from = gameObject.transform.rotation;
		to = original * Quaternion.AngleAxis(angle, gameObject.transform.right);
		endTime = Time.time + timePerShake;
		// Alternates the sign and decays the angle: 20, -16, 12.8 and so on.
		angle = -(angle * 0.8f);
		shakeIndex++;

		// The final swing targets the original rotation, so the shake ends level.
		if (shakeIndex == numberOfShakes) {
			to = original;
		}
	}
}
