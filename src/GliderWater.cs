/*
 * Water surface. Each hit from the glider while its physics is on uses up one of GameLogic's
 * bounces and kicks the glider upward. When the count reaches zero, the collider becomes a
 * trigger, so the next entry runs the game-over sequence instead. bounceFrames ignores contacts
 * for two physics steps after a bounce so that one impact is not counted twice.
 */
using UnityEngine;
using System.Collections;

public class GliderWater : MonoBehaviour
{
	public WaterParticles waterSplash;
	
	private bool gameover = false;
	private int bounceFrames;

	private void OnCollisionEnter(Collision c) {
		if(c.gameObject.name != "Player" || c.gameObject.GetComponent<Rigidbody>().isKinematic || bounceFrames > 0) {
			return;
		}
		
		bounceFrames = 2;
		GameLogic.instance.bounces--;
		GameLogic.instance.glider.WaterBounce();
		if (GameLogic.instance.bounces == 0) {
			GetComponent<Collider>().isTrigger = true;
		}
		
		Hashtable achieveParams = new Hashtable();
		achieveParams.Add(AchievementEventType.Bounce, true);
		GameLogic.instance.achievementManager.AchievementEvent(achieveParams);
	}
	
	private void OnTriggerEnter(Collider c) {
		if(gameover || bounceFrames > 0) {
			return;
		}
		StartCoroutine(GameOverSequence());
	}
	
	private void FixedUpdate() {
		if (bounceFrames > 0) {
			bounceFrames--;
		}
	}
	
	private IEnumerator GameOverSequence() {
		gameover = true;
		waterSplash.GetComponent<Collider>().enabled = false;
		waterSplash.particles.Stop();
		
		GameLogic.instance.glider.StopDrowning();

		yield return new WaitForSeconds(1f);

		// Made solid again after the one-second drowning delay and before GameOver, ready for the
		// next glide.
		GetComponent<Collider>().isTrigger = false;
		GameLogic.instance.GameOver();
		gameover = false;
	}
}
