/*
 * Drives a wheeled car each physics step from a joystick and pad controller. Axis input becomes
 * motor torque and steer angle, and a speed cap grows along accelerationCurve from the moment
 * throttle began. A sudden speed drop counts as an impact and bounces the car back. Hard steering
 * with little throttle turns the car in place. Engine sounds cross-fade between two AudioSources
 * as the throttle state changes, and at Start a child whose name contains plAnim is replaced by a
 * copy of the player's avatar. Turning enableControls off goes through CarWasDisabled, which cuts
 * torque and applies the handbrake.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// FixedUpdate sets Idle or Moving from throttle input; the change between steps picks the engine
/// clip.
/// </summary>
public enum CarVelocityState
{
	Moving,
	Idle,
	Cruising,
}

public class CarController : Controller
{
	public float motorPower = 20.0f;
	public float handbreakPower = 15.0f;
	public float maxSteerAngle = 30.0f;
	public float maxForwardSpeed = 5.5f;
	public float maxBackwardSpeed = 1.5f;
	public float maxAngle = 45.0f;
	public float AutoBreakForce = 50.0f;
	public float steeringWheelKoef = 0.25f;
	public float antiStuckThing = 0.0001f;
	public float HighSpeedSteerSensivity = 0.5f;
	public float tankModeRotation = 60.0f;
	public float hitIdleTime = 0.8f;

	/// <summary>
	/// Gates the audio transitions at the end of FixedUpdate; set only by CarWasDisabled.
	/// </summary>
	private bool controllerEnabled = true;
	private CarVelocityState carState = CarVelocityState.Idle;
	private CarVelocityState oldCarState = CarVelocityState.Idle;

	internal int soundState = 0;

	private bool movinForward;
	private bool gotHit = false;

	private float angle = 0.0f;
	/// <summary>
	/// Speed from the previous physics step, compared with the current one to detect impacts.
	/// </summary>
	private float velocity = 0.0f;

	public WheelCollider[] tractionWheels;
	public WheelCollider[] frontWheels;
	public WheelCollider[] handbreakWheels;

	public Transform massCenter;

	public AnimationCurve accelerationCurve;

	public Transform Steer;

	public Transform CameraCenter;
	public Transform SitPlace;
	public AudioClip accelerate;
	public AudioClip deccelerate;
	public AudioClip cruise;

	public string plAnim = "playerAnimation";

	private IEnvironmentController controller = new JoystickAndPadMobileController(false, true, true);

	private GameObject audioObject;
	private AudioSource activeSource;
	private AudioSource crossFadeSource;
	private bool audioSwitching;

	private bool	 _enableControls = true;
	internal Transform playerAnimationObject;

	/// <summary>
	/// CarWasDisabled runs only when the value actually changes.
	/// </summary>
	internal bool enableControls
	{
		get { return this._enableControls;}
		set 
		{ 
			if (value != _enableControls) 
			{
				CarWasDisabled(value);					
			}
			_enableControls = value; 
		}
	}

	void	OnEnable()
	{
		controller.OnEnable(this);
	}
	
	void	OnDisable()
	{
		CarWasDisabled(false);
	}

	void	Awake()
	{
		GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
		GetComponent<AudioSource>().playOnAwake = false;
	}

	/// <summary>
	/// Enabling only sets the flag; the brakes are released by FixedUpdate's drive branch on a
	/// later step.
	/// </summary>
	private void	CarWasDisabled(bool enable)
	{
		controllerEnabled = enable;
		if (!enable)
		{
			velocity = 0;
			if (carState == CarVelocityState.Moving)
				StartCoroutine(AudioSwitch(deccelerate, false));

			if (handbreakWheels != null)
			{
				foreach (var wheel in handbreakWheels)
				{
					if (wheel != null)
						wheel.brakeTorque = handbreakPower;
				}
			}

			if (tractionWheels != null)
			{
				foreach (var wheel in tractionWheels)
				{
					if (wheel != null)
						wheel.motorTorque = 0;
				}
			}
		}
	}


	/// <summary>
	/// Searches the hierarchy breadth-first, one level per pass, for a name containing plAnim;
	/// children of a match are not queued, and a later match on the same level replaces an earlier
	/// one.
	/// </summary>
	void	PutPlayerAvatar()
	{
		Transform newPlayerAnimation = null;

		List<Transform> toScan = new List<Transform> ();
		toScan.Add(this.transform);
		List<Transform> newScan = new List<Transform> ();
		while (newPlayerAnimation == null && toScan.Count > 0)
		{
			foreach (var scanned in toScan)
			{
				if (scanned.name.Contains(plAnim))
				{
					newPlayerAnimation = scanned;
				}
				else
				{
					foreach (Transform t in scanned)
					{
						newScan.Add(t);
					}
				}
			}
			toScan = newScan;
			newScan = new List<Transform> ();
		}

		playerAnimationObject = newPlayerAnimation;

		if (PlayerController.Instance)
		{
			Transform playerCharac = PlayerController.Instance.transform.Find(plAnim);
			if (playerCharac != null && newPlayerAnimation != null)
			{

				// The camera is disabled on the source before Instantiate, so the clone also
				// carries it disabled.
				var cameraToDeath = playerCharac.GetComponentInChildren<Camera>();
				if (cameraToDeath != null)
					cameraToDeath.enabled = false;

				GameObject nCharac = Instantiate(playerCharac.gameObject, newPlayerAnimation.position, newPlayerAnimation.rotation);
				playerAnimationObject = nCharac.transform;

				// Passing the clone's own layer copies its root layer to every descendant.
				ChangeLayerInChildren(nCharac, nCharac.layer);

				Component face = nCharac.GetComponent(typeof(FaceCameraOnIdle));
				if (face == null) face = playerCharac.GetComponentInChildren(typeof(FaceCameraOnIdle));
				Destroy (face);

				nCharac.transform.parent = newPlayerAnimation.transform.parent; 
				nCharac.name = plAnim;

				Destroy (newPlayerAnimation.gameObject);
			}
			else
				Debug.LogError("Could not find playerAnimation");
		}
		
	}

	void	OnDestroy()
	{
		controller.OnDisable();
	}

	void	Start()
	{
		// The default caps speed at half maximum one second after throttle begins and at full
		// after two seconds.
		if (accelerationCurve == null || accelerationCurve.length == 0)
		{
			accelerationCurve = AnimationCurve.Linear(0, 0, 2, 1);
		}


		if (massCenter != null)
		{
			GetComponent<Rigidbody>().centerOfMass = massCenter.localPosition;
		}
		if (Steer != null)
			wheelSteer = Steer.localRotation;
		this.gotHit = false;

		//body transform
		var bodyCap  = transform.FindChild("Carcollider").FindChild("Carbody").GetComponent<CapsuleCollider>();
		if (null != bodyCap)
			Destroy (bodyCap);
		var toolColl = transform.FindChild("Carcollider").FindChild("Carbody").FindChild("tools");
		if (null != toolColl)
			Destroy (toolColl.gameObject);

		PutPlayerAvatar();

		// The car's own AudioSource and this second source take turns as the active one in
		// AudioSwitch.
		audioObject = new GameObject("CarAudioObject");
		audioObject.transform.parent = MiniGameManager.Instance.FindMiniGameObject().transform;

		crossFadeSource = audioObject.AddComponent<AudioSource>();
		crossFadeSource.volume = SoundManager.Instance.soundVolume;
		crossFadeSource.playOnAwake = false;

		activeSource = GetComponent<AudioSource>();
	}
	
	void	FixedUpdate()
	{	
		if (MiniGameManager.Instance.IsPaused)
		{
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			velocity = 0;
			return;
		}

		float movement = controller.GetAxis("Vertical") * motorPower;
		float steering = controller.GetAxis("Horizontal") * maxSteerAngle;

		// Only speed along the car's forward axis counts; sideways sliding is ignored.
		Vector3 tempVelocity = Vector3.Project(this.GetComponent<Rigidbody>().velocity, transform.forward);



		float velMagnitude = tempVelocity.magnitude;


		if (Vector3.Dot(tempVelocity, transform.forward) >= 0)
			movinForward = true;
		else
			movinForward = false;


		//->AUDIO
		if (movement != 0)
		{
			// Zero means no throttle; otherwise it is the time origin for accelerationCurve.
			if (timeAccelStarted == 0f)
				timeAccelStarted = Time.time;
		}
		else
		{
			timeAccelStarted = 0f;
		}
		// carState is set to Idle or Moving here, which drives the audio transitions below.
		if (!audioSwitching)
		{
			if (movement == 0)
				carState = CarVelocityState.Idle;
			else
				carState = CarVelocityState.Moving;
		}
		//<-AUDIO



		bool tankMode = false;
		// With maxSteerAngle 30 and motorPower 20: steering above 19.8 degrees with throttle below
		// 2.
		if (Mathf.Abs(steering) > this.maxSteerAngle * 0.66f && Mathf.Abs(movement) < 0.1f * motorPower)
		{
			tankMode = true;
		}

		this.tankRotationSpeed = 0;
		if (enableControls)
		{
			// Zero after a pause or a disable; seeding it with the current speed keeps the impact
			// test from firing on this step.
			if (velocity == 0)
				velocity = velMagnitude;

			if (controller.BackwardMovement())
			{
				allowBackward = true;
			}

			// Once moving forward faster than 0.5, reverse input brakes the handbrake wheels until
			// the controller reports backward movement again.
			if (movinForward && velMagnitude > 0.5f)
			{
				allowBackward = false;
			}

			if (movement < 0 && !allowBackward)
			{

				if (handbreakWheels != null)
				{
					foreach (var wheel in handbreakWheels)
					{
						wheel.brakeTorque = handbreakPower;
					}
				}
			}
			else
			{
				foreach (var wheel in tractionWheels)
				{
					wheel.brakeTorque = 0;
				}
				if (handbreakWheels != null)
				{
					foreach (var wheel in handbreakWheels)
					{
						wheel.brakeTorque = 0;
					}
				}

				//count car rotation
				angle = Mathf.Abs((float)(90.0f - Vector3.Angle(Vector3.up, tempVelocity)));

				if (tractionWheels != null)
				{
					if (!tankMode)
					{
						if (angle < maxAngle) //mode not drive upwards
						{
							// Example: speed falls from 5 to 1.5, a drop of 3.5, so the car is
							// pushed back at 4 and given torque of minus 4.
							if (this.velocity - velMagnitude > 3)
							{
								gotHit = true;
								GetComponent<Rigidbody>().velocity = Vector3.zero;
								GetComponent<Rigidbody>().AddForce(-this.transform.forward * this.velocity * 0.8f, ForceMode.VelocityChange);
								this.timeAfterHit = Time.time;

								foreach (var wheel in tractionWheels)
								{
									wheel.motorTorque = -this.velocity * 0.8f;
								}
							}

							if (gotHit)
							{
								// After hitIdleTime the cap curve restarts from zero.
								if (Time.time - timeAfterHit > this.hitIdleTime)
								{
									gotHit = false;
									timeAccelStarted = Time.time;
								}
							}
							else
							{
								foreach (var wheel in tractionWheels)
								{

									if (movement >= 0)
									{
										if (velMagnitude < maxForwardSpeed * accelerationCurve.Evaluate(Time.time - timeAccelStarted))
											wheel.motorTorque = movement;
										else
										{
											// Above the cap, forward velocity is clamped to
											// maxForwardSpeed; when the car is rolling backward it
											// is instead set forward at the current cap.
											GetComponent<Rigidbody>().velocity = this.transform.forward * (movinForward ? Mathf.Min(velMagnitude, maxForwardSpeed) : maxForwardSpeed * accelerationCurve.Evaluate(Time.time - timeAccelStarted));
											wheel.motorTorque = 0;
										}
									}
									else
									{
										if (velMagnitude < maxBackwardSpeed * accelerationCurve.Evaluate(Time.time - timeAccelStarted))
											wheel.motorTorque = movement;
										else
											wheel.motorTorque = 0;
									}
								}
							}
						}
					}
					else
					{
						// Full steering turns the car by tankModeRotation degrees per second.
						tankRotationSpeed = (steering / maxSteerAngle) * tankModeRotation * Time.deltaTime;
						Quaternion tankRotate = this.transform.rotation * Quaternion.AngleAxis(tankRotationSpeed, Vector3.up);
						this.GetComponent<Rigidbody>().MoveRotation(tankRotate);
					}
				}
			}




			velocity = velMagnitude;

			// Steering scale falls linearly with speed, from 1 when still to
			// HighSpeedSteerSensivity at maxForwardSpeed; sensitivity 0.5 at speed 2.75 of 5.5
			// gives 0.75.
			float kof = (maxForwardSpeed - Mathf.Abs(velocity)) / maxForwardSpeed * (1 - HighSpeedSteerSensivity) + HighSpeedSteerSensivity;

			if (frontWheels != null)
			{
				foreach (var wheel in frontWheels)
				{
					wheel.steerAngle = steering * kof;
				}
			}
			if (Steer != null)
			{
				// Rotated from the rest rotation captured in Start.
				Steer.localRotation = wheelSteer * Quaternion.AngleAxis(steering * steeringWheelKoef, Vector3.down);
			}

				if (!controller.ForwardMovement() && !controller.BackwardMovement())
				{
					if (handbreakWheels != null)
					{
						foreach (var wheel in handbreakWheels)
						{
							// Added each physics step without input, after the branch above reset it,
							// so the brake holds at AutoBreakForce.
							wheel.brakeTorque += AutoBreakForce;
						}
					}
				}


		
		}

		// Entering Moving plays accelerate, entering Idle plays deccelerate, and staying Moving
		// switches to a looping cruise when accelerate is within 0.05 s of its end.
		if (controllerEnabled)
		{
			//->AUDIO
			if (carState == CarVelocityState.Moving && oldCarState != CarVelocityState.Moving)
				StartCoroutine(AudioSwitch(accelerate, false));

			else if (carState == CarVelocityState.Idle && oldCarState != CarVelocityState.Idle)
				StartCoroutine(AudioSwitch(deccelerate, false));

			else if (carState == CarVelocityState.Moving && oldCarState == CarVelocityState.Moving)
			{
				if (activeSource.clip == accelerate && activeSource.time != 0)
				{
					float clipEnd = accelerate.length - 0.05f;
					if (activeSource.time >= clipEnd && !audioSwitching)
					{
						StartCoroutine(AudioSwitch(cruise, true));					
					}
				}
			}
			oldCarState = carState;
			//<-AUDIO
		}
	}


	/// <summary>
	/// Plays the clip on the idle source, then stops the old one after 0.05 s; carState is frozen
	/// meanwhile through audioSwitching.
	/// </summary>
	private IEnumerator	AudioSwitch(AudioClip clip, bool loop)
	{
		audioSwitching = true;


		AudioSource newSource = GetComponent<AudioSource>();

		if (activeSource == GetComponent<AudioSource>())
			newSource = crossFadeSource;

		newSource.clip = clip;
		newSource.loop = loop;
		// An accelerate clip cut off before 1.5 s makes the new clip start 1.5 s in.
		if (activeSource.clip == accelerate && activeSource.time < 1.5f && activeSource.time != 0)
		{
			newSource.time = 1.5f;
		}
		else
		{
			newSource.time = 0;
		}
		newSource.volume = SoundManager.Instance.soundVolume;
		newSource.Play();

		yield return new WaitForSeconds(0.05f);

		activeSource.Stop();


		activeSource = newSource;
		audioSwitching = false;
		yield break;
	}

	private void	ChangeLayerInChildren(GameObject gameObj, int layer)
	{
		gameObj.layer = layer;
		foreach(Transform t in gameObj.transform)
		{
			ChangeLayerInChildren(t.gameObject, layer);
		}
	}
	
	private Quaternion wheelSteer = Quaternion.identity;
	internal float	   tankRotationSpeed;
	private bool	   allowBackward = true;
	private float	   timeAccelStarted;
	private float	   timeToEndStartSound;
	private float	   timeAfterHit;

	/// <summary>
	/// No input event is consumed.
	/// </summary>
	public override bool OnInputEvent(bool startEvent, InputEventType eventType, KeyCode key)
	{
		return false;
	}
}
