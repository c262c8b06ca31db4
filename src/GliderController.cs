/*
 * Drives the player's glider. OnStartGlide parks it on its original parent to wait, and OnLaunch
 * detaches it and tweens it forward; the tween's completion, OnJumpComplete, turns physics on.
 * From then on, FixedUpdate pushes it right and, while jump input is held and fuel remains, upward
 * while burning fuel. Update reads input, toggles the jet effects on press and release, and tilts
 * the nose to match vertical speed. NixCollision and WaterBounce only set flags, which the next
 * physics step consumes once.
 */
using System.Collections;
using UnityEngine;

public class GliderController : MonoBehaviour
{
	public float jumpForce = 20f;
	public float maxSpeed = 10f;
	public ParticleSystem[] jetParticles;
	
	private Quaternion targetRotation;
	private Vector3 gliderForce;
	private GliderAnimation gliderAnimation;
	/// <summary>
	/// The original parent, captured in Awake, which OnStartGlide reattaches the glider to so it
	/// waits in place until launch.
	/// </summary>
	private Transform shipParent;

	private bool waitingToStart;
	private bool jumping;
	/// <summary>
	/// The previous frame's input, compared with jumping to detect the moment of press or release.
	/// </summary>
	private bool wasJumping;
	private bool controlEnabled = true;
	private bool nixHit;
	private bool waterBounce;
	private bool usedFuel;
	private bool fuelWarning;
	
	private Vector3 gliderTilt = new Vector3(0f, 90f, 0f);         //Angles used for tilting the Glider.
	private Vector3 gameOverRotation = new Vector3(297f, 90f, 0f); //Angles used for when Glider sinks during Game Over.
	private float nixDownwardForce = -7f;
	private float waterBounceForce = 7f;
	private float audioFadeTime = 0.25f;

	private const float tiltMultiplier = 2f;                       //Sets the degree of the ship's tilt. 
												
	public void EnableControl(bool enabled) {
			controlEnabled = enabled;
	}
	
	public void NixCollision() {
		nixHit = true;
		gameObject.AddComponent<ObjectShake>();
	}
	
	public void WaterBounce() {
		waterBounce = true;
	}
	
	//Called when the Glider is first shown - so it has to wait for user to launch.
	public void OnStartGlide() {
		transform.position = GameLogic.instance.playerStartPostition;
		transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		transform.parent = shipParent;
		gliderAnimation.ResetAnimations();
		waitingToStart = true;
		enabled = true;
		GetComponent<Rigidbody>().useGravity = true;
		usedFuel = false;
		EnableControl(true);
	}
	
	//Called after user has tapped or clicked launch button.
	public void OnLaunch() {
		transform.parent = null;
		gliderAnimation.BloomIntroAnimation();

		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("amount", Vector3.forward * 3f + Vector3.up * 0.75f);
		iTweenValues.Add("time", 1f);
		iTweenValues.Add("oncomplete", "OnJumpComplete");
		iTweenValues.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveBy(gameObject, iTweenValues);

		waitingToStart = false;
		fuelWarning = false;
	}
	
	public void OnGameOver() {
		if(!GetComponent<Rigidbody>().isKinematic) {
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		GetComponent<Rigidbody>().isKinematic = true;
	}
	
	public void OnGlideComplete() {
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("amount", Vector3.forward * 30f);
		iTweenValues.Add("easetype", iTween.EaseType.linear);
		iTweenValues.Add("time", 4f);
		iTween.MoveBy(gameObject, iTweenValues);
	}
	
	public void StopDrowning() {
		EnableControl(false);
		enabled = false;
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("time", 0.5f);
		iTweenValues.Add("rotation", gameOverRotation);
		iTween.RotateTo(gameObject, iTweenValues);
		JetParticles(false);
	}
	
	private void Awake() {
		shipParent = transform.parent;
		targetRotation = transform.rotation;
		gliderAnimation = GetComponentInChildren<GliderAnimation>();
	}
	
	private void Update() {
		// Input is read before the kinematic check, so jumping is already current when physics
		// turns on.
		jumping = Input.GetButton("Jump") || Input.GetButton("Fire1");
		
		if(GetComponent<Rigidbody>().isKinematic || waitingToStart) {
			return;
		}
		// Jets start only on a press with fuel left and stop on any release; a press with an empty
		// tank starts nothing.
		if((!wasJumping && jumping && GameLogic.instance.fuel > 0f) || (!jumping && wasJumping)) {
			JetParticles(jumping);
		}
		wasJumping = jumping;

		// The pitch angle is -2 times vertical speed: falling at 5 units/s gives +10°, and
		// climbing at 5 gives -10°.
		gliderTilt.x = -GetComponent<Rigidbody>().velocity.y * tiltMultiplier;
		targetRotation = Quaternion.Euler(gliderTilt);
		if(transform.rotation != targetRotation) {
			// Moves 30% of the remaining gap each frame, so the tilt eases in rather than
			// snapping.
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 0.3f);
		}
	}
	
	private void FixedUpdate() {
		if(GetComponent<Rigidbody>().isKinematic || waitingToStart) {
			return;
		}
		
		//Calculates the amount of force to be applied to the ship, based on user input and control enabled.
		if(controlEnabled) {
			// ForceMode.Acceleration ignores mass, so with maxSpeed 10 the forward acceleration is
			// 5 units/s².
			gliderForce = Vector3.right * (maxSpeed / 2f);
		}else{
			gliderForce = Vector3.zero;
		}
		
		if(controlEnabled && jumping && GameLogic.instance.fuel > 0f) {
			gliderForce += Vector3.up * jumpForce;
			
			// Scaled by fixedDeltaTime, so the consumption rate is per second of held input.
			GameLogic.instance.fuel -= GHGameConfig.fuelConsumptionRate * Time.fixedDeltaTime;
			if (!usedFuel) {
				usedFuel = true;
				
				Hashtable achieveParams = new Hashtable();
				achieveParams.Add(AchievementEventType.FuelUsed, true);
				GameLogic.instance.achievementManager.AchievementEvent(achieveParams);
			}
			// Shown once per launch, when fuel first drops below 5; OnLaunch clears the flag.
			if (!fuelWarning && GameLogic.instance.fuel < 5f) {
				GameLogic.instance.guiManager.ShowGui("FuelWarning");
				fuelWarning = true;
			}
		}
		
		GetComponent<Rigidbody>().AddForce(gliderForce, ForceMode.Acceleration);
		
		// Each flag replaces only the vertical speed and keeps the horizontal one: a nix hit sets
		// it to -7 and a water bounce to +7.
		if (nixHit) {
			nixHit = false;
			Vector3 nixVelocity = GetComponent<Rigidbody>().velocity;
			nixVelocity.y = nixDownwardForce;
			GetComponent<Rigidbody>().velocity = nixVelocity;
		}
		
		if (waterBounce) {
			waterBounce = false;
			Vector3 bounceVelocity = GetComponent<Rigidbody>().velocity;
			bounceVelocity.y = waterBounceForce;
			GetComponent<Rigidbody>().velocity = bounceVelocity;
		}
		
		// A soft cap rather than a clamp: an x speed of 12 becomes 11.88 in one step and keeps
		// shrinking while it stays above maxSpeed.
		if(GetComponent<Rigidbody>().velocity.x > maxSpeed){
			Vector3 limitVelocity = GetComponent<Rigidbody>().velocity;
			limitVelocity.x *= 0.99f;
			GetComponent<Rigidbody>().velocity = limitVelocity;
		}
	}
	
	/// <summary>
	/// Runs when OnLaunch's MoveBy tween completes, handing the glider over to physics.
	/// </summary>
	private void OnJumpComplete() {
		GetComponent<Rigidbody>().isKinematic = false;
		enabled = true;
	}
	
	private void JetParticles(bool enable) {
		foreach(ParticleSystem particle in jetParticles) {
			if(enable) {
				particle.Play();
			}else{
				particle.Stop();
			}
			
			float volume = 0f;
			if (enable) {
				volume = 1f;
			}
			// Each pass also starts the same named audio tween, fading the volume to 1 or 0 over
			// audioFadeTime.
			Hashtable iTweenValues = new Hashtable();
			iTweenValues.Add("name", "gliderAudio");
			iTweenValues.Add("time", audioFadeTime);
			iTweenValues.Add("volume", volume);
			iTween.AudioTo(gameObject, iTweenValues);
		}
	}
	
	private bool ButtonPressed() {
		return false;
	}
}
