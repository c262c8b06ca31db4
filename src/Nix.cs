/*
 * Hazard that loops along a path of offsets from its own position, using a looping iTween named
 * with a per-instance id. When the player enters, it first releases the glider from an air current
 * if it is kinematic, then raises an achievement, plays the hit particles at this position, lowers
 * the speed factor by 5 and calls NixCollision, which shakes the glider and forces it downward.
 * OnRecycle stops the old tween and restarts the path from the new position.
 */
using System.Collections;
using UnityEngine;

public class Nix : MonoBehaviour {
	public Vector3[] movePath;
	public float moveTime = 4f;
	
	private int instanceId;
	private Vector3 referencePoint;
	private Vector3[] calculatedPath;
	private string currentTweenName = string.Empty;

	public static int nixId = 0;
	
	void Start() {
		instanceId = ++nixId;
		// Sized once here; with an empty movePath no tween is ever started.
		calculatedPath = new Vector3[movePath.Length];
		if(movePath.Length > 0) {
			StartMove();
		}
	}
	
	void OnDestroy() {
		iTween.StopByName(currentTweenName);
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.name != "Player") {
			return;
		}

		// The glider is kinematic while riding an air current; physics is turned back on and
		// OnNixHit is broadcast down GameLogic's hierarchy, and AirCurrent's handler for it
		// restores the velocity saved when the ride began.
		if(other.GetComponent<Rigidbody>().isKinematic) {
			GameLogic.instance.glider.GetComponent<Rigidbody>().isKinematic = false;
			GameLogic.instance.BroadcastMessage("OnNixHit", SendMessageOptions.DontRequireReceiver);
		}
		
		Hashtable achieveParams = new Hashtable();
		achieveParams.Add(AchievementEventType.NixHit, true);
		GameLogic.instance.achievementManager.AchievementEvent(achieveParams);
		
		GameLogic.instance.nixParticles.transform.position = transform.position;
		GameLogic.instance.nixParticles.Play();
		
		GameLogic.instance.SpeedFactorChanged(-5);
		
		GameLogic.instance.glider.NixCollision();
	}
	
	void OnRecycle() {
		iTween.StopByName(currentTweenName);
		referencePoint = transform.position;
		if(movePath.Length > 0) {
			StartMove();
		}
	}
	
	void StartMove() {
		referencePoint = transform.position;
		for(int i = 0; i < movePath.Length; i++) {
			// Turns the offsets into absolute points: offsets (0,2,0) and (0,-2,0) at position
			// (10,0,0) give (10,2,0) and (10,-2,0).
			calculatedPath[i] = referencePoint + movePath[i];
		}
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "TweenNix" + instanceId);
		iTweenValues.Add("looptype", iTween.LoopType.loop);
		iTweenValues.Add("path", calculatedPath);
		iTweenValues.Add("time", moveTime);
		iTweenValues.Add("easetype", iTween.EaseType.linear);
		iTweenValues.Add("oncomplete", "MoveComplete");
		iTween.MoveTo(gameObject, iTweenValues);
		currentTweenName = "TweenNix" + instanceId;
	}
}
