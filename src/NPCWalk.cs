/*
 * Walks an NPC along a path object found by name, leg by leg, blending position and rotation over
 * each leg's time from the path's Times list. Until the player comes within WalkRadius, the NPC
 * stands, settles toward the ground and turns to face the player. StartWalk then begins the legs
 * and NextWalk advances them, stopping at the end or wrapping when loop is set. Animation runs in
 * the Idle and Walk coroutines, which play emotes in turn. Every start is preceded by
 * StopAllAnimationCoroutine. Finishing and cancelling are announced through NotificationService.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/NPC/Walking NPC")]
public class NPCWalk : NPCBaseScript
{

	public bool UseGroundHeight = true;


	public float WalkRadius = 2;
	public float StopRadius = 4;

	/// <summary>
	/// Name of the path
	/// </summary>
	public string PathName = string.Empty;

	/// <summary>
	/// GameObject of the path
	/// </summary>
	GameObject PathObject;

	/// <summary>
	/// Script of the path.
	/// </summary>
	LDNPCPath PathScript;
	/// <summary>
	/// Pose at the start of the current leg, taken afresh at each leg so blending begins where the
	/// NPC stands.
	/// </summary>
	Vector3 StartPos = Vector3.zero;
	Quaternion StartRot = Quaternion.identity;
	Vector3 ToPos = Vector3.zero;
	Quaternion ToRot = Quaternion.identity;
	Vector3 PrevPos = Vector3.zero;

	/// <summary>
	/// Whether this npc use loop or not
	/// </summary>
	public bool loop = false;

	bool mIsWalking = false;

	float mTotalTime = 0;
	float mCurrentTime = 0;
	/// <summary>
	/// Index of the path point being walked to. mTotalItr is the smaller of the PathPoints and
	/// Times counts.
	/// </summary>
	int mCurrentItr = 0;
	int mTotalItr = 0;
	/// <summary>
	/// True once the path is resolved. Activate and CancelWalk clear it so InitWalk reloads from
	/// leg 0.
	/// </summary>
	bool mInit = false;
	/// <summary>
	/// Set after the last leg when not looping; it stops movement, ground settling and facing.
	/// Deactivate and CancelWalk clear it.
	/// </summary>
	bool mFinished = false;
	public string WalkAnim = "walk";
	public string IdleAnim = "idle";
	public string OverHereAnim = "overHere";
	public string RotateLeft = "rotateLeft";
	public string EmoteAtStart = "EmoteAtStart";
	public string TextAtStart = string.Empty;
	public string AudioAtStart = string.Empty;

	RaycastHit hit;

	NPCEmotes mEmote;
	/// <summary>
	/// Pose recorded by InitWalk and restored by CancelWalk.
	/// </summary>
	public Vector3 InitialPos = Vector3.zero;
	public Quaternion InitialRot = Quaternion.identity;

	/// <summary>
	/// waitForPath means Update is polling for the path object. waitForInit means StartWalk ran
	/// before the path was ready, so InitWalk starts walking once it succeeds.
	/// </summary>
	bool waitForPath = false;
	bool waitForInit = false;

	/// <summary>
	/// Quaternion.identity here means no turn toward the player is in progress.
	/// </summary>
	Quaternion rotationTo = Quaternion.identity;

	/// <summary>
	/// Clears mInit so the path is looked up again. The start emote is registered only when both
	/// text and audio are set.
	/// </summary>
	public override void Activate()
	{

		mInit = false;
		StartPos = this.transform.position;
		StartRot = this.transform.rotation;
		mEmote = this.gameObject.GetComponent<NPCEmotes>();
		if (mEmote == null)
		{

			mEmote = this.gameObject.AddComponent<NPCEmotes>();
		}
		if (TextAtStart != string.Empty && AudioAtStart != string.Empty)
		{
			AddChatEmote(EmoteAtStart, TextAtStart, AudioAtStart);
		}
		InitWalk();
	}

	public override void Deactivate()
	{
		mFinished = false;
		SoundManager.Instance.Stop();
		UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");
		if (widget != null)
		{
			widget.DestroySelf();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if (!isActive)
		{
			return;
		}
		// Polls on every tenth frame. The frame ends here whether or not the path turned up, so
		// nothing else runs while waiting.
		if (waitForPath && Time.frameCount % 10 == 1)
		{
			PathObject = GameObject.Find(PathName);

			if (PathObject != null)
			{
				InitWalk();
			}
			return;
		}
		if (mIsWalking && !mFinished)
		{
			PerformWalk();
		}

		if (!mIsWalking && !mFinished && UseGroundHeight)
		{
			DoGravity();
		}




		if (!mFinished)
		{
			float tempDistance = 0;
			if (PlayerController.Instance != null)
			{
				tempDistance = (this.transform.position - PlayerController.Instance.transform.position).magnitude;
			}
			if (!mIsWalking)
			{
				FacePlayer();
			}
			// With no PlayerController the distance stays 0, which is below the default WalkRadius
			// of 2, so walking starts at once.
			if (!mIsWalking && tempDistance < WalkRadius)
			{
				StartWalk();
			}

		}


		// Read next frame by FacePlayer and TurnBeforeStart, which only begin a turn when the NPC
		// has not moved since this frame.
		PrevPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
	}

	/// <summary>
	/// Performs the walk.
	/// </summary>
	void PerformWalk()
	{

		// This check comes first, so a leg whose time is 0 advances at once. Example: with Times
		// of 4, after 2 seconds the blend factor is 0.5 and the NPC is halfway along.
		if (mCurrentTime >= mTotalTime)
		{
			NextWalk();
			return;
		}
		if (mTotalTime <= 0)
		{
			return;
		}
		float tempToDo = mCurrentTime / mTotalTime;

		// Lerp moves the character along a straight line between the two points.
		this.transform.position = Vector3.Lerp(StartPos, ToPos, tempToDo);



		if (this.UseGroundHeight)
		{
			// Pulls y toward the ground by at most 0.5 units per second from the blended point.
			DoGravity();
		}

		this.transform.rotation = Quaternion.Lerp(StartRot, ToRot, tempToDo);



		mCurrentTime += Time.deltaTime;
	}

	void DoGravity()
	{
		// Casts from one unit above the pivot, five units down, against the Default and Terrain
		// layers. Example: standing 0.3 above ground at 60 fps moves down about 0.0083 per frame.
		Physics.Raycast(this.transform.position + Vector3.up, Vector3.down, out hit, 5f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Terrain));
		Vector3 tempPos = this.transform.position;
		tempPos.y = hit.point.y;
		tempPos = Vector3.MoveTowards(this.transform.position, tempPos, 0.5f * Time.deltaTime);
		this.transform.position = tempPos;
	}

	/// <summary>
	/// Returns true when already set up. It returns false, and starts the polling, when the path
	/// object is missing, and also returns false when the path has no script or no usable point. On
	/// success leg 0 runs from the current pose to point 0, and point 0's animation cross-fades in
	/// at once.
	/// </summary>
	bool InitWalk()
	{
		if (mInit)
		{
			return true;
		}
		PathObject = GameObject.Find(PathName);
		if (PathObject == null)
		{
			Debug.LogError("No path object " + PathName);
			waitForPath = true;
			return false;
		}
		else
		{
			waitForPath = false;
			this.PathScript = PathObject.GetComponent<LDNPCPath>();
			if (this.PathScript == null)
			{
				Debug.LogError("no path script");
				return false;
			}
			mCurrentItr = 0;
			mTotalItr = Mathf.Min(this.PathScript.PathPoints.Count, this.PathScript.Times.Count);
			if (mTotalItr <= mCurrentItr)
			{
				Debug.LogError("not enough points.");
				return false;
			}
			GameObject gm = this.PathScript.PathPoints[mCurrentItr];

			mTotalTime = this.PathScript.Times[mCurrentItr];
			mCurrentTime = 0;
			StartPos = this.transform.position;
			StartRot = this.transform.rotation;
			InitialPos = this.transform.position;
			InitialRot = this.transform.rotation;
			PrevPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
			ToPos = gm.transform.position;
			ToRot = gm.transform.rotation;
			mInit = true;




			ToRot = gm.transform.rotation;
			if (mCurrentItr < this.PathScript.Animations.Count)
			{
				string tempAnim = this.PathScript.Animations[mCurrentItr];
				this.gameObject.GetComponent<Animation>().CrossFade(tempAnim, 0.3f, PlayMode.StopAll);
				WalkAnim = tempAnim;
				Debug.LogWarning("Playing animation" + tempAnim);

			}
			// StartWalk calls back into InitWalk, but mInit is already true there, so the call
			// returns without recursing further.
			if (waitForInit)
			{
				StartWalk();
			}
			waitForInit = false;
			return true;

		}
	}



	/// <summary>
	/// Cancels the walk.
	/// </summary>
	public void CancelWalk()
	{
		StopWalk();
		mInit = false;
		mFinished = false;

		this.transform.position = InitialPos;
		this.transform.rotation = InitialRot;
		StopAllAnimationCoroutine();
		NotificationService<NPCWalk>.Notify("NPCWalkCancelled", this);

	}

	/// <summary>
	/// Stops the walk.
	/// </summary>
	void StopWalk()
	{
		if (mEmote == null)
		{

			mEmote = this.gameObject.GetComponent<NPCEmotes>();
			if (mEmote == null)
			{

				mEmote = this.gameObject.AddComponent<NPCEmotes>();
			}
		}

		StopAllAnimationCoroutine();
		StartCoroutine("Idle", string.Empty);
		rotationTo = Quaternion.identity;
		mIsWalking = false;
	}

	void FacePlayer()
	{

		// Starts a turn only when yaw differs by more than 20 degrees and the NPC stood still
		// since last frame. The raw euler difference is used, so yaws of 350 and 10 count as 340
		// apart.
		if (rotationTo == Quaternion.identity && PlayerController.Instance != null)
		{

			float tempAngle = 0f;
			Quaternion tempRotation;
			Vector3 tempDifference = PlayerController.Instance.transform.position - this.transform.position;
			tempDifference.y = 0;
			tempAngle = Mathf.Abs(this.transform.rotation.eulerAngles.y - Quaternion.LookRotation(tempDifference).eulerAngles.y);

			if (tempAngle > 20f && Vector3.Distance(PrevPos, this.transform.position) < .00001f)
			{
				tempRotation = Quaternion.LookRotation(tempDifference);
				rotationTo = tempRotation;
				StopAllAnimationCoroutine();
				StartCoroutine("Idle", RotateLeft);
			}

		}
		if (rotationTo != Quaternion.identity)
		{
			// Closes part of the gap each frame at a rate of 6 per second; the turn ends once yaw
			// is within 5 degrees.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rotationTo, Time.deltaTime * 6);
		}
		if (Mathf.Abs(this.transform.rotation.eulerAngles.y - rotationTo.eulerAngles.y) < 5)
		{
			rotationTo = Quaternion.identity;
		}



	}
	/// <summary>
	/// Next point of walk
	/// </summary>
	void NextWalk()
	{
		mCurrentItr++;
		// Past the last point without loop, the NPC stops, stays idle and is marked finished. With
		// loop it wraps to point 0 and keeps going.
		if (mCurrentItr >= mTotalItr && !loop)
		{
			StopWalk();
			mFinished = true;
			StopAllAnimationCoroutine();

			NotificationService<NPCWalk>.Notify("NPCWalkFinished", this);

		}
		else
		{
			if (loop)
			{
				if (mCurrentItr >= mTotalItr)
				{
					mCurrentItr = 0;
				}
			}
			GameObject gm = this.PathScript.PathPoints[mCurrentItr];

			mTotalTime = this.PathScript.Times[mCurrentItr];
			mCurrentTime = 0;
			StartPos = this.transform.position;
			StartRot = this.transform.rotation;
			ToPos = gm.transform.position;
			ToRot = gm.transform.rotation;
			string tempEmote = string.Empty;
			// A point without its own animation reuses the current WalkAnim. The path emote plays
			// only when that point has a non-empty entry.
			if (mCurrentItr < this.PathScript.Animations.Count)
			{
				tempEmote = this.PathScript.Animations[mCurrentItr];
			}
			else
			{
				tempEmote = WalkAnim;
			}
			if (tempEmote != string.Empty)
			{
				WalkAnim = tempEmote;
				this.StopAllAnimationCoroutine();
				StartCoroutine("Walk", string.Empty);
				if (this.PathScript.Emotes.Count > mCurrentItr && !string.IsNullOrEmpty(this.PathScript.Emotes[mCurrentItr]))
				{
					mEmote.PlayEmote(this.PathScript.Emotes[mCurrentItr]);
				}
			}
		}
	}

	/// <summary>
	/// Start walk and move to destination
	/// </summary>
	void StartWalk()
	{

		// On failure waitForInit is set, so InitWalk starts the walk once the path resolves.
		bool tempWaiting = InitWalk();
		if (!tempWaiting)
		{
			waitForInit = true;
			return;
		}
		waitForInit = false;
		mIsWalking = true;

		if (mEmote == null)
		{

			mEmote = this.gameObject.GetComponent<NPCEmotes>();
			if (mEmote == null)
			{

				mEmote = this.gameObject.AddComponent<NPCEmotes>();
			}
		}

		if (mCurrentItr < this.PathScript.Animations.Count)
		{
			WalkAnim = this.PathScript.Animations[mCurrentItr];
		}
		this.StopAllAnimationCoroutine();
		if (TurnBeforeStart())
		{
			StartCoroutine("Walk", RotateLeft);
		}
		else
		{
			StartCoroutine("Walk", string.Empty);
		}

	}

	/// <summary>
	/// Inserts a 0.6-second turn-in-place leg toward ToRot. The index steps back so that NextWalk's
	/// increment returns to the same point when the turn ends. Example: index 0 becomes -1, then
	/// NextWalk makes it 0 and starts that leg from the turned pose.
	/// </summary>
	bool TurnBeforeStart()
	{
		float tempAngle = Mathf.Abs((this.transform.rotation.eulerAngles.y - ToRot.eulerAngles.y));
		if (tempAngle > 20f && Vector3.Distance(PrevPos, this.transform.position) < .00001f)
		{
			mTotalTime = .6f;
			mCurrentTime = 0;
			mCurrentItr--;
			StartPos = this.transform.position;
			ToPos = this.transform.position;
			StartRot = this.transform.rotation;
			return true;
		}
		return false;

	}

	/// <summary>
	/// Plays the optional emote once, then loops OverHereAnim, IdleAnim and IdleAnim, waiting for
	/// each emote's reported duration.
	/// </summary>
	IEnumerator Idle(string anim)
	{
		float duration = 0;
		if (anim != string.Empty)
		{
			duration = mEmote.PlayEmote(anim);
			yield return new WaitForSeconds(duration);
		}

		while (true)
		{
			duration = mEmote.PlayEmote(OverHereAnim);
			yield return new WaitForSeconds(duration);
			duration = mEmote.PlayEmote(IdleAnim);
			yield return new WaitForSeconds(duration);
			duration = mEmote.PlayEmote(IdleAnim);
			yield return new WaitForSeconds(duration);

		}

	}

	public void StopAllAnimationCoroutine()
	{
		// String-based stops only affect coroutines started by name, which is how every Idle and
		// Walk here is started.
		this.StopCoroutine("Idle");
		this.StopCoroutine("Walk");
	}

	IEnumerator Walk(string anim)
	{
		float duration = 0;
		if (anim != String.Empty)
		{
			duration = mEmote.PlayEmote(anim);
			yield return new WaitForSeconds(duration);
		}
		// WalkAnim is read on each cycle, so a change made by NextWalk takes effect after the
		// current emote finishes.
		while (true)
		{
			duration = mEmote.PlayEmote(WalkAnim);
			yield return new WaitForSeconds(duration);
		}
	}





	/// <summary>
	/// Builds an NPC chat-bubble emote, with dialog audio when audioName is given, and stores it
	/// under emote, replacing any entry with that name.
	/// </summary>
	void AddChatEmote(string emote, string text, string audioName)
	{


		Emote newEmote = new Emote();
		newEmote.name = emote;

		EmoteBubbleComponent emoteBubble = new EmoteBubbleComponent();
		emoteBubble.labelText = text;
		emoteBubble.modelTransform = this.gameObject.transform;

		emoteBubble.isNPC = true;




		newEmote.AddComponent(emoteBubble);


		if (audioName != null)
		{
			EmoteAudioComponent emoteAudio = new EmoteAudioComponent();
			emoteAudio.IsDialog = true;
			SoundManager.Instance.LoadAudioClip(audioName, EmoteAudioLoadedCallback, emoteAudio, false);
			newEmote.AddComponent(emoteAudio);
		}
		if (mEmote.emoteDictionary.ContainsKey(newEmote.name))
		{
			mEmote.emoteDictionary[newEmote.name] = newEmote;
		}
		else
		{
			mEmote.emoteDictionary.Add(newEmote.name, newEmote);
		}
	}


	/// <summary>
	/// param is the audio component handed to LoadAudioClip. Once the clip is set, the start emote
	/// registered by Activate is played.
	/// </summary>
	private void EmoteAudioLoadedCallback(string path, object asset, object param)
	{
		(param as EmoteAudioComponent).clip = (AudioClip)asset;
		mEmote.DoEmote(EmoteAtStart, false, -1);
	}
}
