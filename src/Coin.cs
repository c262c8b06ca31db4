/*
 * Spinning star pickup. When an object named "Player" enters, it adds starValue to both star
 * totals, hides every child renderer, disables its own collider so it can't be collected twice,
 * and raises a coin achievement event. OnRecycle shows it and makes it collectable again.
 */
using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour {
	public int starValue = 1;
	public string[] soundEffectNames;
	const float rotationSpeed = 1.0f;

	/// <summary>
	/// Cached once in Awake so hiding and showing cover every renderer in the hierarchy, not just
	/// the root's.
	/// </summary>
	private Renderer[] rendererList;
	
	void Awake() {
		rendererList = GetComponentsInChildren<Renderer>();
	}
	
	void Update() {
		transform.RotateAround(Vector3.up, rotationSpeed * Time.deltaTime);
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.name != "Player") {
			return;
		}
		
		GameLogic.instance.starsCollected += starValue;
		GameLogic.instance.starsThisGlide += starValue;
		
		EnableRenderers(false);
		GetComponent<Collider>().enabled = false;

		Hashtable achieveParams = new Hashtable();
		achieveParams.Add(AchievementEventType.CoinCollected, starValue);
		GameLogic.instance.achievementManager.AchievementEvent(achieveParams);
	}
	
	void OnRecycle() {
		EnableRenderers(true);
		GetComponent<Collider>().enabled = true;
	}
	
	private void EnableRenderers(bool enabled) {
		foreach(Renderer rendere in rendererList) {
			rendere.enabled = enabled;
		}
	}
}
