/*
 * When the player's non-kinematic body enters this trigger, the glider is made kinematic and
 * carried in a straight line from its entry point to the child "Tip", while its rotation slerps
 * toward facing that tip. On arrival, physics resumes with a velocity-change push along the tip's
 * forward axis and a speed factor change. OnNixHit cuts the ride short and restores the velocity
 * saved on entry. The inside flag links the three: OnTriggerEnter sets it, and Update and OnNixHit
 * clear it.
 */
using System.Collections;
using UnityEngine;

public class AirCurrent : MonoBehaviour {
	const float airCurrentTime = 0.35f;

	private Transform tip;
	private bool inside = false;
	private Vector3 startPosition;
	private Vector3 calculatedPosition;
	private Vector3 savedVelocity;

	private float startTime;
	private float endTime;
	private float timeAdjust;
	private Quaternion from;
	private Quaternion to;

	private void OnNixHit() {
		if(!inside) { return; }
		
		inside = false;
		GameLogic.instance.glider.GetComponent<Rigidbody>().velocity = savedVelocity;
	}

	void Awake() {
		tip = transform.FindChild("Tip");
	}
	
	void OnTriggerEnter(Collider other) {
	
		if(other.name != "Player" || other.GetComponent<Rigidbody>().isKinematic) {
			return;
		}
		
		savedVelocity = other.GetComponent<Rigidbody>().velocity;
		
		from = GameLogic.instance.glider.transform.rotation;
		to = Quaternion.LookRotation(tip.position - GameLogic.instance.glider.transform.position, GameLogic.instance.glider.transform.up);
		
		Hashtable achieveParams = new Hashtable();
		achieveParams.Add(AchievementEventType.Drift, true);
		GameLogic.instance.achievementManager.AchievementEvent(achieveParams);

		GameLogic.instance.glider.GetComponent<Rigidbody>().isKinematic = true;
		inside = true;
		startPosition = GameLogic.instance.glider.transform.position;
		// Scales the ride time by the distance to the tip relative to the collider's width:
		// entering 6 units from the tip of a collider 12 wide gives 0.5, so the ride lasts 0.35 ×
		// 0.5 = 0.175 s.
		timeAdjust = (tip.position - startPosition).magnitude / GetComponent<Collider>().bounds.size.x;
		startTime = Time.time;
		endTime = startTime + (airCurrentTime * timeAdjust);
	}
	
	void Update() {
		if(!inside) {
			return;
		}
		
		// Runs from 0 at startTime to 1 at endTime; a quarter of the way through gives 0.25. Once
		// it passes 1 the ride ends in the branch below.
		float delta = 1f - ((endTime - Time.time) / (airCurrentTime * timeAdjust));
		
		if(delta > 1f) {
			GameLogic.instance.glider.GetComponent<Rigidbody>().isKinematic = false;
			inside = false;
			GameLogic.instance.glider.GetComponent<Rigidbody>().AddForce(tip.transform.forward * GHGameConfig.airCurrentForce, ForceMode.VelocityChange);
			
			//Change speed by force
			GameLogic.instance.SpeedFactorChanged(1);

		}else{
			calculatedPosition = startPosition + ((tip.position - startPosition) * delta);
 			GameLogic.instance.glider.transform.position = calculatedPosition;
 			GameLogic.instance.glider.transform.rotation = Quaternion.Slerp(from, to, delta);
		}
	}
}
