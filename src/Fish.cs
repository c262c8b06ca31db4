/*
 * Loops a jump built from three iTweens chained through their oncomplete callbacks: rise from the
 * start position to a random height above it, flip 180° around z, then fall back, repeating
 * forever. Each instance takes an id from the static counter so its tween names don't clash with
 * other fish. currentTweenName tracks the running leg so OnDestroy and OnRecycle can stop it.
 * OnRecycle re-anchors the jump at the new position and restarts at once, whereas Start waits one
 * second first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fish : MonoBehaviour {
	public Vector2 jumpHeightRange = new Vector2(5f, 10f);
	public float jumpLength = 2f;
	
	private Vector3 startPos;
	private Vector3 jumpPos;
	private Quaternion startRot;
	private float jumpEndTime;
	
	private string currentTweenName = string.Empty;
	
	private int instanceId;
	/// <summary>
	/// Shared by all fish and only ever incremented in this code, so each instance gets a distinct
	/// id.
	/// </summary>
	public static int fishId = 0;
	
	void Start() {
		instanceId = ++fishId;
		startPos = transform.position;
		jumpPos = startPos;
		// The height is drawn once per anchor: with the default range (5, 10), a fish at y = 0
		// jumps to somewhere between y = 5 and y = 10.
		jumpPos.y += Random.Range(jumpHeightRange.x, jumpHeightRange.y);
		startRot = transform.rotation;
		StartCoroutine(WaitAndJump(1f));
	}
	
	void OnDestroy() {
		iTween.StopByName(currentTweenName);
	}
	
	private IEnumerator WaitAndJump(float time) {
		yield return new WaitForSeconds(time);
		StartJump();
	}
	
	void OnRecycle() {
		iTween.StopByName(currentTweenName);
		startPos = transform.position;
		jumpPos = startPos;
		jumpPos.y += Random.Range(jumpHeightRange.x, jumpHeightRange.y);
		StartJump();
	}
	
	private void StartJump() {
		// The flip is added relative to the current rotation, so restoring startRot here puts
		// every jump back on the same footing, including after a recycle that stopped a flip
		// partway.
		transform.rotation = startRot;
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "TweenUp" + instanceId);
		iTweenValues.Add("position", jumpPos);
		iTweenValues.Add("time", jumpLength);
		iTweenValues.Add("easetype", iTween.EaseType.easeOutQuad);
		iTweenValues.Add("oncomplete", "JumpUpComplete");
		iTween.MoveTo(gameObject, iTweenValues);
		currentTweenName = "TweenUp" + instanceId;
	}
	
	private void JumpUpComplete() {
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "TweenFlip" + instanceId);
		iTweenValues.Add("time", 0.25f);
		iTweenValues.Add("oncomplete", "SpinComplete");
		iTweenValues.Add("amount", new Vector3(0f, 0f, -180f));
		iTween.RotateAdd(gameObject, iTweenValues);
		currentTweenName = "TweenFlip" + instanceId;
	}
	
	private void SpinComplete() {
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "TweenDown" + instanceId);
		iTweenValues.Add("position", startPos);
		iTweenValues.Add("time", jumpLength);
		iTweenValues.Add("easetype", iTween.EaseType.easeInQuad);
		iTweenValues.Add("oncomplete", "JumpComplete");
		iTween.MoveTo(gameObject, iTweenValues);
		currentTweenName = "TweenDown" + instanceId;
	}
	
	private void JumpComplete() {
		StartJump();
	}
}
