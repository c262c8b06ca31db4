/*
 * Runs a throwing mini game as a per-frame state machine: a character walks to its spot, turns a
 * ring of projectiles to bring the next one up, loads it into the hand, aims along a curved arc
 * drawn toward a target mark and throws on a mouse click. Update advances the States value, with
 * currentTime adding short pauses between steps, while LateUpdate eases the camera toward
 * whichever start, work or end anchor the state machine last chose. Init must run first to leave
 * WaitForInit; TryToStart then builds the round from difficulty settings, and Restart fades the
 * screen and rebuilds it. Hits arrive as MiniGameManager's collected-item count, which lowers
 * projectilesInAir, and running short of projectiles fails the round. A shield action, offered
 * through a notification, adds temporary shields and a looping sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using Random = UnityEngine.Random;

public class ThrowingGameScript : MonoBehaviour
{
  public string characterName = "playerAnimation";
  public float projectileRotationSpeed = 90f;
  /// <summary>
  /// Number of throws in a round; 0 means unlimited, in which case projectiles are created one at a
  /// time as needed, and the fail check and the heap rotation are skipped.
  /// </summary>
  public int ProjectileCount = 10;
  public float ProjectileSizeRenderer = 0.2f;
  public float ProjectileSpeed = 10f;
  /// <summary>
  /// Projectiles created for the current round, indexed by currentProjectile; the one at
  /// currentProjectile is the one in or next to the hand.
  /// </summary>
  private List<GameObject> projectiles = new List<GameObject>();
  public float Gravity = 9.8f;
  /// <summary>
  /// Used as the divisor of the Bezier step in drawTrace, so 10 gives parameter steps of 0.1 along
  /// the arc.
  /// </summary>
  public float TraceCount = 10f;
  public float ThrowPointHeight = 0.3f;
  /// <summary>
  /// Countdown that gates the throwing steps in Update: they run only while it is below zero, so
  /// the starting 2 seconds delay the first step and each added 0.2 inserts a short pause between
  /// steps.
  /// </summary>
  private float currentTime = 2f;
  private float timeLimit = 60f;
  /// <summary>
  /// Seconds a full fade takes in either direction, since alpha changes by deltaTime divided by
  /// this value each frame.
  /// </summary>
  private float mAlphaSpeed = 2f;
  /// <summary>
  /// Seconds the shields from the shield action stay up before RevertNixAction removes them.
  /// </summary>
  private float mNixDelay = 5f;
  private List<GameObject> mShields = new List<GameObject>();
  public float HeapRadius = 0.5f;
  /// <summary>
  /// Thrown projectiles that have not yet been counted as hits; Update lowers it when the
  /// collected-item count rises, and the fail check counts them as possible hits still to come.
  /// </summary>
  internal int projectilesInAir;
  /// <summary>
  /// Collected-item count seen last frame, so Update can subtract only the newly collected items
  /// from projectilesInAir.
  /// </summary>
  private int lastCollectedCount;
  public GameObject character;
  public GameObject charactersHand;
  public AnimationClip throwAnimation1;
  public AnimationClip throwAnimation2;
  public AnimationClip loadAnimation;
  public AnimationClip throwIdleAnimation;
  public AnimationClip winGameAnimation;
  public AnimationClip loseGameAnimation;
  public AnimationClip idleAnimation;
  public AnimationClip walkAnimation;
  public Rect NPCArea;
  public GameObject NPCPrefab;
  public GameObject ProjectilePrefab;
  public GameObject HeapPosition;
  public MarkPointScript TargetMark;
  private int currentProjectile;
  private string mHandBoneName;
  private NPCScript[] targets;
  public ThrowingGameScript.States state;
  private LineRenderer lineRend;
  private Vector3 oldFrom;
  private Vector3 oldTo;
  private List<Vector3> trace;
  private Vector3 initPlayerPosition;
  private Camera mCamera;
  private float mAlpha;
  private Vector3 initForward;
  /// <summary>
  /// False until the first successful TryToStart; once true, later starts reuse the found
  /// projectile prefab, the saved start pose and the already added animation clips.
  /// </summary>
  private bool restart;
  /// <summary>
  /// Guards Win and Lose so each round ends only once.
  /// </summary>
  private bool mGameEnd;
  /// <summary>
  /// Whether OnNixAction is currently registered for the "ReadyForNix" notification; registering
  /// happens once in Ready and is undone when the round is won or failed.
  /// </summary>
  private bool mNixCalled;
  /// <summary>
  /// Time the shields appeared, or 0 when none are up; Update compares it with mNixDelay.
  /// </summary>
  private float mNixTime;
  private AudioSource mAudioSource;
  /// <summary>
  /// cameraTransitionStart, cameraTransitionDelay and cameraTransitionTarget together drive the
  /// camera blend in LateUpdate.
  /// </summary>
  private float cameraTransitionStart;
  private float cameraTransitionDelay;
  private Transform cameraTransitionTarget;
  public ThrowingGameScript.CameraIntro cameraPositions;
  private AudioSource bgmSource;
  /// <summary>
  /// Degrees the projectile heap has turned during the current Load step; turnProjectiles finishes
  /// once it passes one slot.
  /// </summary>
  private float rotatedProjectiles;

  /// <summary>
  /// Saves the hand bone's name so TryToStart can find the bone with that name inside whichever
  /// character object it ends up using.
  /// </summary>
  private void Awake()
  {
    this.mHandBoneName = this.charactersHand.name;
  }

  /// <summary>
  /// Places the camera at the start anchor and sets the state to LoadPrefabs, which moves Update
  /// out of WaitForInit; the anchors are looked up as children named CameraEndPosition,
  /// CameraInitPosition and CameraWorkPosition.
  /// </summary>
  public void Init()
  {
    this.lastCollectedCount = MiniGameManager.Instance.current_ItemsCollectedCount;
    this.mCamera = null;
    this.mCamera = this.GetCamera();
    this.cameraPositions = null;
    if (this.cameraPositions == null)
    {
      this.cameraPositions = new ThrowingGameScript.CameraIntro();
      this.cameraPositions.end = this.transform.Find("CameraEndPosition");
      this.cameraPositions.start = this.transform.Find("CameraInitPosition");
      this.cameraPositions.work = this.transform.Find("CameraWorkPosition");
    }
    this.cameraTransitionTarget = this.cameraPositions.start;
    if (this.cameraTransitionTarget != null)
    {
      this.mCamera.transform.position = this.cameraTransitionTarget.position;
      this.mCamera.transform.rotation = this.cameraTransitionTarget.rotation;
    }
    this.restart = false;
    this.state = ThrowingGameScript.States.LoadPrefabs;
  }

  /// <summary>
  /// Sets up one round and returns false if a required object is missing, in which case Update
  /// stays in LoadPrefabs and retries on the next frame. Difficulty settings choose the time limit,
  /// the number of projectiles and targets and the target movement values; the old projectiles are
  /// destroyed and a new heap is created; the intro music starts; and restart is set so that later
  /// calls skip the one-time lookups.
  /// </summary>
  private bool TryToStart()
  {
    this.mGameEnd = false;
    this.cameraTransitionTarget = this.cameraPositions.start;
    if (null != this.cameraTransitionTarget && null != this.mCamera)
    {
      this.mCamera.transform.position = this.cameraTransitionTarget.position;
      this.mCamera.transform.rotation = this.cameraTransitionTarget.rotation;
    }
    this.currentProjectile = 0;
    this.projectilesInAir = 0;
    if (!this.restart)
    {
      this.NPCPrefab = null;
      this.ProjectilePrefab = null;
      // The projectile prefab is looked for among the siblings of this object; the match is hidden
      // and parked at a height of 100 so that only its clones are seen.
      if (MiniGameManager.Instance.FindMiniGameObject() != null)
      {
        foreach (Transform child in this.transform.parent)
        {
          ProjectileScript projectileScript = child.GetComponent<ProjectileScript>();
          if ((bool) projectileScript)
          {
            this.ProjectilePrefab = projectileScript.gameObject;
            this.ProjectilePrefab.SetActive(false);
            this.ProjectilePrefab.transform.position = new Vector3(0.0f, 100f, 0.0f);
          }
        }
      }
      if (this.ProjectilePrefab == null)
        return false;
    }
    // When the assigned character is a parent object, the child named characterName is used as the
    // animated character.
    if (this.character != null && this.character.name != this.characterName)
      this.character = (this.character.transform.Find(this.characterName)).gameObject;
    if (this.character == null)
    {
      Debug.LogError("Character for " + this.name + " is null!");
      return false;
    }
    // The hand is found again inside the current character hierarchy by the name saved in Awake.
    Transform transformInChildren = AvatarManager.FindTransformInChildren(this.character.transform, this.mHandBoneName);
    if (transformInChildren != null)
      this.charactersHand = transformInChildren.gameObject;
    if (this.charactersHand == null)
    {
      Debug.LogError("CharactersHand for " + this.name + " is null!");
      return false;
    }
    if (this.ProjectilePrefab == null)
    {
      Debug.LogError("Projectile for " + this.name + " is null!");
      return false;
    }
    if (this.HeapPosition == null)
    {
      Debug.LogError("HeapPosition for " + this.name + " is null!");
      return false;
    }
    this.HeapPosition.transform.position -= 10f * Vector3.up;
    if (this.TargetMark == null)
    {
      Debug.LogError("TargetMark for " + this.name + " is null!");
      return false;
    }
    if (!this.restart)
    {
      // The start pose is saved only once, so each restart puts the character back at the same
      // place.
      this.initPlayerPosition = this.character.transform.position;
      this.initForward = this.character.transform.forward;
    }
    // Starts the character 2 units behind its spot; the Init state then walks it forward to
    // initPlayerPosition.
    this.character.transform.position = this.initPlayerPosition - this.initForward * 2f;
    float distance = 9f;
    float movementTime = 5f;
    float timeBetween = 1f;
    float speedChange = 0.5f;
    int targetCount = 3;
    int taskDifficulty = MiniGameManager.Instance.GetTaskDifficulty();
    GameSettingsScript settings = this.GetComponent<GameSettingsScript>();
    if (settings != null)
    {
      // Difficulty is clamped into the Levels array, so with 3 levels a value of 5 uses level 2
      // and -1 uses level 0.
      if (taskDifficulty < 0)
        taskDifficulty = 0;
      if (taskDifficulty >= settings.Levels.Length)
        taskDifficulty = settings.Levels.Length - 1;
      this.timeLimit = settings.Levels[taskDifficulty].TimeLimit;
      this.ProjectileCount = settings.Levels[taskDifficulty].Projectiles;
      targetCount = settings.Levels[taskDifficulty].Targets;
      distance = settings.Levels[taskDifficulty].TargetVilnTime;
      movementTime = settings.Levels[taskDifficulty].TargetInVilnTime;
      timeBetween = settings.Levels[taskDifficulty].TargetSpeegReduce;
      // Difficulty as a fraction of the number of levels; for example, difficulty 2 of 4 levels
      // gives 0.5.
      speedChange = taskDifficulty / (float) settings.Levels.Length;
    }
    // When the task does not allow failure, the count becomes 0, which turns the round into
    // unlimited throws that cannot fail.
    if (!TaskController.Instance.currentPlayerTask.AllowFailure)
      this.ProjectileCount = 0;
    this.targets = null;
    if (this.NPCPrefab != null)
    {
      for (int index = 0; index < targetCount; ++index)
      {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.NPCPrefab);
        if (gameObject != null)
        {
          NPCScript npc = gameObject.GetComponent<NPCScript>();
          if (npc != null)
          {
            npc.SetRandomly(speedChange, distance, movementTime, timeBetween);
            Vector3 newPos;
            int attempts = 0;
            do
            {
              ++attempts;
              // The candidate is offset from this object's position by NPCArea.x and NPCArea.y,
              // with a random spread narrowed by the NPC's walkDistance on each side so that its
              // walking path stays inside the area; the z offset subtracts the random part.
              newPos = this.transform.position + new Vector3(this.NPCArea.x + Random.Range(-(this.NPCArea.width - npc.walkDistance) / 2f, (this.NPCArea.width - npc.walkDistance) / 2f), 0.0f, this.NPCArea.y - Random.Range(-(this.NPCArea.height - npc.walkDistance) / 2f, (this.NPCArea.height - npc.walkDistance) / 2f));
              // After 10 failed tries the 11th candidate is kept even if it is too close to
              // another NPC, and a warning is logged.
              if (attempts > 10)
              {
                Debug.LogWarning("NPCArea looks to small! " + targetCount + " NPC on " + this.NPCArea.width + "x" + this.NPCArea.height);
                break;
              }
            }
            while (!ThrowingGameScript.checkPos(newPos));
            gameObject.transform.parent = this.transform;
            gameObject.transform.position = newPos;
          }
          else
            Debug.LogError("NPCScript missing for NPCPrefab.");
        }
      }
      this.targets = UnityEngine.Object.FindObjectsOfType(typeof (NPCScript)) as NPCScript[];
    }
    // Projectiles left over from a previous round are deactivated and destroyed before the new
    // heap is built.
    foreach (GameObject gameObject in this.projectiles)
    {
      if ((bool) gameObject)
      {
        gameObject.SetActive(false);
        UnityEngine.Object.Destroy(gameObject);
      }
    }
    this.projectiles.Clear();
    if (this.ProjectileCount > 0)
    {
      for (int index = 0; index < this.ProjectileCount; ++index)
        this.AddProjectile(index);
    }
    if (!this.restart)
    {
      this.character.GetComponent<Animation>().AddClip(this.throwAnimation1, this.throwAnimation1.name);
      this.character.GetComponent<Animation>().AddClip(this.throwAnimation2, this.throwAnimation2.name);
      this.character.GetComponent<Animation>().AddClip(this.loadAnimation, this.loadAnimation.name);
      this.character.GetComponent<Animation>().AddClip(this.throwIdleAnimation, this.throwIdleAnimation.name);
      this.character.GetComponent<Animation>().AddClip(this.winGameAnimation, this.winGameAnimation.name);
      this.character.GetComponent<Animation>().AddClip(this.loseGameAnimation, this.loseGameAnimation.name);
    }
    // Clears the arc left on the old line renderer before the reference is fetched again.
    if (this.lineRend != null)
      this.lineRend.SetVertexCount(0);
    this.lineRend = this.GetComponent<LineRenderer>();
    this.trace = new List<Vector3>();
    // The music source is created once and attached to the camera so that it moves with the
    // listener.
    if (this.bgmSource == null)
    {
      this.bgmSource = new GameObject("BGM").AddComponent<AudioSource>();
      this.mCamera = this.mCamera ?? this.GetCamera();
      if (this.mCamera != null)
      {
        this.bgmSource.transform.parent = this.mCamera.transform;
        this.bgmSource.transform.localPosition = Vector3.zero;
        this.bgmSource.transform.localRotation = Quaternion.identity;
      }
      else
        Debug.LogError("No camera found for BGM");
    }
    this.PlayClip("BGM_mini_games_throwing_intro", false);
    this.restart = true;
    return true;
  }

  /// <summary>
  /// Rejects a position that lies closer than 2.1 times an existing NPC's walkDistance to that NPC;
  /// for example, with a walkDistance of 1, any point within 2.1 units of it fails.
  /// </summary>
  private static bool checkPos(Vector3 newPos)
  {
    NPCScript[] objectsOfType = UnityEngine.Object.FindObjectsOfType(typeof (NPCScript)) as NPCScript[];
    if (objectsOfType != null)
    {
      foreach (NPCScript npcScript in objectsOfType)
      {
        if ((double) Vector3.Distance(newPos, npcScript.transform.position) < npcScript.walkDistance * 2.10000014305115)
          return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Places projectile i on a circle of radius HeapRadius around the heap at an angle of
  /// 2π(i−1)/ProjectileCount; with 4 projectiles, index 0 sits at −90 degrees and index 1 at 0
  /// degrees. In unlimited mode the angle is 0, so every projectile goes to the same point.
  /// </summary>
  private void setCyrclePos(int i, GameObject projectile)
  {
    float f = 0.0f;
    if (this.ProjectileCount > 0)
    {
      f = (i * 2) * 3.1415927f / this.ProjectileCount;
      f -= 6.2831855f / this.ProjectileCount;
    }
    projectile.transform.position = this.HeapPosition.transform.position + new Vector3(this.HeapRadius * Mathf.Cos(f), 0.0f, this.HeapRadius * Mathf.Sin(f));
  }

  /// <summary>
  /// Starts a fade to full alpha; when it completes, Update returns to LoadPrefabs and TryToStart
  /// rebuilds the round in its restart mode.
  /// </summary>
  public void Restart()
  {
    this.lastCollectedCount = MiniGameManager.Instance.current_ItemsCollectedCount;
    this.state = ThrowingGameScript.States.Fade;
    this.mGameEnd = false;
  }

  private void Update()
  {
    if (this.state == ThrowingGameScript.States.WaitForInit)
      return;
    // Each rise in the collected-item count is treated as that many projectiles landing; if more
    // are collected than are in the air, the count is clamped to 0.
    if (this.lastCollectedCount < MiniGameManager.Instance.current_ItemsCollectedCount)
    {
      this.projectilesInAir -= MiniGameManager.Instance.current_ItemsCollectedCount - this.lastCollectedCount;
      if (this.projectilesInAir < 0)
      {
        Debug.Log("DOUBLE KILL! Or something went wrong");
        this.projectilesInAir = 0;
      }
      this.lastCollectedCount = MiniGameManager.Instance.current_ItemsCollectedCount;
    }
    // Fade raises alpha from its current value to 1 over mAlphaSpeed seconds, then resets the UI
    // and asks for a new round.
    if (this.state == ThrowingGameScript.States.Fade)
    {
      this.mAlpha += Time.deltaTime / this.mAlphaSpeed;
      if (this.mAlpha >= 1.0)
      {
        this.mAlpha = 1f;
        MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_UPDATEUI, 0, 100, 0, 0);
        this.state = ThrowingGameScript.States.LoadPrefabs;
      }
      MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_FADE, this.mAlpha);
    }
    else
    {
      if (this.bgmSource != null)
      {
        // The music is restarted when it has stopped, or when a non-looping clip will end within
        // this frame; this is how the one-time intro hands over to the looping game music, or to
        // the pause loop once the round is decided.
        if (!this.bgmSource.isPlaying || !this.bgmSource.loop && (double) this.bgmSource.time + (double) Time.deltaTime > (double) this.bgmSource.clip.length)
        {
          if (this.gameDone())
            this.PlayClip("BGM_mini_game_throwing_pause_loop", true);
          else
            this.PlayClip("BGM_mini_game_throwing", true);
        }
      }
      else
        Debug.LogWarning("No source for music");
      if (this.state == ThrowingGameScript.States.LoadPrefabs)
      {
        if (this.TryToStart())
        {
          this.state = ThrowingGameScript.States.FadeOut;
          this.cameraTransitionDelay = 5f;
          this.cameraTransitionStart = Time.time;
          this.cameraTransitionTarget = this.cameraPositions.work;
        }
      }
      else if (this.state == ThrowingGameScript.States.FadeOut)
      {
        // FadeOut lowers alpha to 0, then brings back the quit button and starts the Init walk.
        this.mAlpha -= Time.deltaTime / this.mAlphaSpeed;
        if (this.mAlpha <= 0.0)
        {
          this.mAlpha = 0.0f;
          TaskGUI.Instance.RestoreQuitButton();
          this.state = ThrowingGameScript.States.Init;
        }
        MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_FADE, this.mAlpha);
      }
      else
      {
        if (!this.gameDone())
        {
          if (this.ProjectileCount > 0)
          {
            int count = this.projectiles.Count;
            // Fails early when the projectiles left plus those still in flight cannot cover the
            // items still needed; for example, with 10 projectiles, 7 thrown, none in flight, 5
            // items needed and 1 collected, 3 is less than 4, so the round fails.
            if (count - this.currentProjectile + this.projectilesInAir < MiniGameManager.Instance.total_ItemsToCollectCount - MiniGameManager.Instance.current_ItemsCollectedCount)
              this.state = ThrowingGameScript.States.Fail;
          }
          int remaining = this.ProjectileCount > 0 ? this.ProjectileCount - this.currentProjectile : 0;
          MiniGameManager.Instance.CallAnyFunc(BaseMiniGame.FUNC_TYPE.TYPE_UPDATEUI, 0, 0, remaining, (int) this.timeLimit);
        }
        // While shields are up, they are removed after mNixDelay seconds, and the force-field loop
        // is restarted if it stopped before then.
        if (this.mNixTime > 0.0)
        {
          if ((double) Time.time > this.mNixTime + (double) this.mNixDelay)
          {
            this.mNixTime = 0.0f;
            if (this.mAudioSource != null && this.mAudioSource.isPlaying)
              this.mAudioSource.Stop();
            this.RevertNixAction();
          }
          else if (this.mAudioSource != null && !this.mAudioSource.isPlaying)
            this.PlayNixClip("SFX_micro_game_throwing_force_field", true);
        }
        this.currentTime -= Time.deltaTime;
        if (this.currentTime < 0.0)
        {
          // Init walks the character toward its spot each frame and switches to Load once it is
          // within 0.1 units; rotatedProjectiles is set to 400 so that the first Load does not
          // wait for a heap turn.
          if (this.state == ThrowingGameScript.States.Init)
          {
            this.walk(this.initPlayerPosition);
            if (this.character != null && this.character.GetComponent<Animation>() != null && (double) Vector3.Distance(this.initPlayerPosition, this.character.transform.position) < 0.100000001490116)
            {
              this.state = ThrowingGameScript.States.Load;
              this.rotatedProjectiles = 400f;
              this.character.GetComponent<Animation>().CrossFade(this.idleAnimation.name);
              this.currentTime += 0.2f;
            }
          }
          if (this.state == ThrowingGameScript.States.Load)
          {
            if (this.character != null && this.character.GetComponent<Animation>() != null)
            {
              this.character.GetComponent<Animation>().CrossFade(this.idleAnimation.name);
              this.character.GetComponent<Animation>().Play(this.idleAnimation.name);
              // The character first turns to face the camera's forward direction, flattened to its
              // own height, and only loads once both that turn and the heap rotation have
              // finished.
              Vector3 target = this.character.transform.position + this.mCamera.transform.forward;
              target.y = this.character.transform.position.y;
              if (this.lookAtTarget(target) && this.turnProjectiles())
              {
                this.character.GetComponent<Animation>().Play(this.loadAnimation.name);
                this.state = ThrowingGameScript.States.Loading;
              }
            }
          }
          else if (this.state == ThrowingGameScript.States.Loading)
          {
            if (this.character != null && this.character.GetComponent<Animation>() != null && !this.character.GetComponent<Animation>().isPlaying)
            {
              this.state = ThrowingGameScript.States.Ready;
              this.character.GetComponent<Animation>().CrossFade(this.idleAnimation.name);
              this.currentTime += 0.2f;
            }
          }
          else if (this.state == ThrowingGameScript.States.Ready)
          {
            // In unlimited mode, a new projectile is created when the next index has none yet.
            if (this.ProjectileCount == 0 && this.currentProjectile >= this.projectiles.Count)
              this.AddProjectile(this.currentProjectile);
            // Registers OnNixAction for the shield action once per round.
            if (!this.mNixCalled)
            {
              NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", new NixRandomizer.NixActionHandler(this.OnNixAction));
              this.mNixCalled = true;
            }
            if (this.character != null && this.character.GetComponent<Animation>() != null)
            {
              this.character.GetComponent<Animation>().Play(this.throwIdleAnimation.name);
              // While Ready, the character turns toward the target mark, keeps the projectile in
              // the hand and redraws the arc each frame; the throw starts only on a left click
              // that is not paused, not over a UI widget and not on a shield-action click.
              this.lookAtTarget(new Vector3(this.TargetMark.transform.position.x, this.character.transform.position.y, this.TargetMark.transform.position.z));
              this.holdProjectile();
              this.drawTrace(this.charactersHand.transform.position, this.TargetMark.transform.position);
              if (Input.GetMouseButtonDown(0) && !MiniGameManager.Instance.IsPaused && (UIManager.Instance.widgetUnderMouse == null && !NixManager.Instance.gameNixClicked))
              {
                this.character.GetComponent<Animation>().Play(this.throwAnimation1.name);
                this.state = ThrowingGameScript.States.Throwing1;
                this.lineRend.SetVertexCount(0);
              }
            }
          }
          else if (this.state == ThrowingGameScript.States.Throwing1)
          {
            // The projectile keeps following the hand through the wind-up animation and is
            // released only when that animation ends.
            this.holdProjectile();
            if (this.character != null && this.character.GetComponent<Animation>() != null && !this.character.GetComponent<Animation>().isPlaying)
            {
              LDSimpleTrigger trigger = this.GetComponent<LDSimpleTrigger>();
              if (trigger != null)
                trigger.ForceStartScript(true);
              else
                Debug.LogError("Missing LDSimpleTrigger for throwing");
              ProjectileScript projectileScript = this.projectiles[this.currentProjectile].GetComponent<ProjectileScript>();
              if (projectileScript != null)
              {
                // The projectile is given the same trace list that drawTrace last built, so it
                // flies along the arc that was shown.
                projectileScript.Throw(this.trace, this.ProjectileSpeed);
                // Moving the projectile up one level in the hierarchy takes it out of the heap, so
                // later heap rotations and moves no longer carry it.
                projectileScript.transform.parent = projectileScript.transform.parent.parent;
              }
              ++this.projectilesInAir;
              this.character.GetComponent<Animation>().Play(this.throwAnimation2.name);
              this.state = ThrowingGameScript.States.Throwing2;
            }
          }
          else if (this.state == ThrowingGameScript.States.Throwing2 && this.character != null && (this.character.GetComponent<Animation>() != null && !this.character.GetComponent<Animation>().isPlaying))
          {
            ++this.currentProjectile;
            // The Load step that follows starts rotatedProjectiles at 0, so the heap turns one
            // slot to bring the next projectile around; after the last counted projectile, the
            // state waits in WaitFly for hits or the fail check.
            if (this.ProjectileCount == 0 || this.currentProjectile < this.ProjectileCount)
            {
              this.state = ThrowingGameScript.States.Load;
              this.rotatedProjectiles = 0.0f;
              this.character.GetComponent<Animation>().CrossFade(this.idleAnimation.name);
              this.currentTime += 0.2f;
            }
            else
              this.state = ThrowingGameScript.States.WaitFly;
          }
          if (this.state == ThrowingGameScript.States.WaitFly && this.character != null && this.character.GetComponent<Animation>() != null)
            this.character.GetComponent<Animation>().Play(this.idleAnimation.name);
          // On failure, the shield handler is removed, the lose music and end-camera move start at
          // once (delay 0), and every NPC is marked as a winner before the lose animation plays
          // out.
          if (this.state == ThrowingGameScript.States.Fail)
          {
            if (this.mNixCalled)
            {
              NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
              this.mNixCalled = false;
            }
            this.PlayClip("BGM_mini_game_throwing_lose", false);
            this.cameraTransitionDelay = 0.0f;
            this.cameraTransitionStart = Time.time;
            this.cameraTransitionTarget = this.cameraPositions.end;
            this.character.GetComponent<Animation>().Play(this.loseGameAnimation.name);
            this.targets = UnityEngine.Object.FindObjectsOfType(typeof (NPCScript)) as NPCScript[];
            if (this.targets != null)
            {
              for (int index = 0; index < this.targets.Length; ++index)
              {
                if (!this.targets[index].Win)
                  this.targets[index].Win = true;
              }
            }
            this.state = ThrowingGameScript.States.SendFail;
          }
          // SendFail keeps the character facing the camera until the lose animation ends, then
          // reports the loss once.
          if (this.state == ThrowingGameScript.States.SendFail && this.character != null && this.character.GetComponent<Animation>() != null)
          {
            this.lookAtCamera();
            this.hideCurrentProjectile();
            if (!this.character.GetComponent<Animation>().isPlaying)
            {
              this.Lose();
              this.state = ThrowingGameScript.States.Done;
            }
          }
          // Won mirrors the fail path: it removes the shield handler, plays the win music and
          // animation, moves the camera to the end anchor and hides the arc.
          if (this.state == ThrowingGameScript.States.Won)
          {
            if (this.mNixCalled)
            {
              NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
              this.mNixCalled = false;
            }
            this.PlayClip("BGM_mini_game_throwing_win", false);
            this.cameraTransitionStart = Time.time;
            this.cameraTransitionDelay = 0.0f;
            this.cameraTransitionTarget = this.cameraPositions.end;
            this.character.GetComponent<Animation>().Play(this.winGameAnimation.name);
            this.lineRend.SetVertexCount(0);
            this.state = ThrowingGameScript.States.SendWin;
          }
          if (this.state == ThrowingGameScript.States.SendWin && this.character != null && this.character.GetComponent<Animation>() != null)
          {
            this.lookAtCamera();
            this.hideCurrentProjectile();
            // The win is reported to MiniGameManager only after the win animation has finished.
            if (!this.character.GetComponent<Animation>().isPlaying)
            {
              this.state = ThrowingGameScript.States.Done;
              MiniGameManager.Instance.EndGame(true);
            }
          }
          if (this.state == ThrowingGameScript.States.Done && this.character != null && this.character.GetComponent<Animation>() != null)
            this.character.GetComponent<Animation>().Play(this.idleAnimation.name);
        }
      }
    }
  }

  /// <summary>
  /// Clones the projectile prefab into the heap at its circle slot and links it back to this script
  /// through parentScript; the index also sets the name, "proj" followed by the index.
  /// </summary>
  private void AddProjectile(int index)
  {
    GameObject projectile = UnityEngine.Object.Instantiate<GameObject>(this.ProjectilePrefab);
    projectile.SetActive(true);
    this.setCyrclePos(index, projectile);
    projectile.transform.parent = this.HeapPosition.transform;
    projectile.name = "proj" + index;
    projectile.layer = LayerMask.NameToLayer("Water");
    ProjectileScript component = projectile.GetComponent<ProjectileScript>();
    if (component != null)
      component.parentScript = this;
    this.projectiles.Add(projectile);
  }

  /// <summary>
  /// During the end animations, the projectile due to be thrown next is moved back to the heap
  /// centre, if there is one at that index.
  /// </summary>
  private void hideCurrentProjectile()
  {
    if (this.currentProjectile >= this.projectiles.Count || !((bool) (this.projectiles[this.currentProjectile])))
      return;
    this.projectiles[this.currentProjectile].transform.position = this.HeapPosition.transform.position;
  }

  /// <summary>
  /// Plays a named mini-game clip on the dedicated music source through SoundManager.
  /// </summary>
  private void PlayClip(string clip, bool loop)
  {
    SoundManager.Instance.PlayOnDifferentAudioSource(SoundManager.Instance.GetActiveMusicController().GetMiniGameClip(clip), SoundManager.VolumeSource.Music, this.bgmSource, loop);
  }

  /// <summary>
  /// Blends the camera toward the current target each frame using t = (now − delay − start) /
  /// length; Lerp clamps t to 0..1, so the camera holds still until the delay has passed. Because
  /// each frame blends from the camera's current pose, the motion eases out; for example, with a
  /// length of 2 and a delay of 5, one second after the delay ends each frame moves the camera
  /// halfway to the target.
  /// </summary>
  private void LateUpdate()
  {
    if (!(null != this.cameraTransitionTarget) || !(null != this.mCamera))
      return;
    float t = (Time.time - this.cameraTransitionDelay - this.cameraTransitionStart) / this.cameraPositions.length;
    this.mCamera.transform.position = Vector3.Lerp(this.mCamera.transform.position, this.cameraTransitionTarget.position, t);
    this.mCamera.transform.rotation = Quaternion.Lerp(this.mCamera.transform.rotation, this.cameraTransitionTarget.rotation, t);
  }

  /// <summary>
  /// True from the moment the round is won or failed, including the follow-up Send states and Done.
  /// </summary>
  private bool gameDone()
  {
    if (this.state != ThrowingGameScript.States.Won && this.state != ThrowingGameScript.States.SendWin && (this.state != ThrowingGameScript.States.Fail && this.state != ThrowingGameScript.States.SendFail))
      return this.state == ThrowingGameScript.States.Done;
    return true;
  }

  /// <summary>
  /// Each frame moves the character a deltaTime fraction of the remaining distance, so it slows as
  /// it nears newPos and does not land on it exactly, which is why the caller stops at 0.1 units.
  /// </summary>
  private void walk(Vector3 newPos)
  {
    if (!(this.character != null) || !(this.character.GetComponent<Animation>() != null))
      return;
    this.character.GetComponent<Animation>().Play(this.walkAnimation.name);
    this.character.transform.LookAt(newPos);
    this.character.transform.position = Vector3.Lerp(this.character.transform.position, newPos, Time.deltaTime);
  }

  /// <summary>
  /// Works on the horizontal plane: it takes the point straight ahead at the target's distance and
  /// returns true once that point is within 0.1 units of the target; otherwise it turns toward a
  /// point 4 × deltaTime of the way from that point to the target, giving a gradual turn.
  /// </summary>
  private bool lookAtTarget(Vector3 target)
  {
    target.y = this.character.transform.position.y;
    float distance = Vector3.Distance(this.character.transform.position, target);
    Vector3 ahead = this.character.transform.position + this.character.transform.forward * distance;
    if ((double) Vector3.Distance(ahead, target) < 0.100000001490116)
      return true;
    this.character.transform.LookAt(ahead + (target - ahead) * Time.deltaTime * 4f);
    return false;
  }

  /// <summary>
  /// Turns the heap until the accumulated angle passes one slot, 360 divided by the projectile
  /// count using integer division; for example, 10 projectiles give 36 degrees and 7 give 51.
  /// </summary>
  private bool turnProjectiles()
  {
    if (this.ProjectileCount == 0)
      return true;
    float angle = Time.deltaTime * this.projectileRotationSpeed;
    this.rotatedProjectiles += angle;
    this.HeapPosition.transform.rotation *= Quaternion.AngleAxis(angle, Vector3.up);
    return this.rotatedProjectiles > (double) (360 / this.projectiles.Count);
  }

  private void lookAtCamera()
  {
    if (this.mCamera == null)
      this.mCamera = this.GetCamera();
    this.lookAtTarget(this.mCamera.transform.position);
  }

  private Camera GetCamera()
  {
    Camera camera = MiniGameManager.Instance.FindMiniGameCamera();
    if (camera == null)
      camera = Camera.main;
    return camera;
  }

  /// <summary>
  /// Places the current projectile half its ProjectileSizeRenderer behind the hand along the hand's
  /// forward axis and matches the hand's rotation.
  /// </summary>
  private void holdProjectile()
  {
    if (this.projectiles[this.currentProjectile] == null)
      return;
    this.projectiles[this.currentProjectile].transform.position = this.charactersHand.transform.position - this.charactersHand.transform.forward * this.ProjectileSizeRenderer / 2f;
    this.projectiles[this.currentProjectile].transform.rotation = this.charactersHand.transform.rotation;
  }

  /// <summary>
  /// Builds the throw arc as a quadratic Bezier curve from the hand, raised by ThrowPointHeight, to
  /// the target, but only when the hand has moved more than 0.4 units or the target more than 0.1;
  /// otherwise the cached points are drawn again. The control point is the midpoint of start, end
  /// and a lift of Gravity × 0.25 plus half the distance, all halved; for example, with a Gravity
  /// of 9.8 and a 10-unit span it sits 3.725 above the midpoint.
  /// </summary>
  private void drawTrace(Vector3 from, Vector3 to)
  {
    if ((double) Vector3.Distance(this.oldFrom, from) > 0.400000005960464 || (double) Vector3.Distance(this.oldTo, to) > 0.100000001490116)
    {
      from += Vector3.up * this.ThrowPointHeight;
      Vector3 control = (from + to + Vector3.up * (this.Gravity * 0.25f + Vector3.Distance(from, to) * 0.5f)) / 2f;
      this.trace.Clear();
      float step = 0.0f;
      while ((double) step <= 1.0)
      {
        Vector3 point = (1f - step) * (1f - step) * from + 2f * step * (1f - step) * control + step * step * to;
        this.trace.Add(point);
        step += 1f / this.TraceCount;
      }
      // The target point is added after the loop so that the arc reaches the mark even when float
      // accumulation stops the steps just short of 1.
      this.trace.Add(to);
      this.oldFrom = from;
      this.oldTo = to;
    }
    // Fewer than three points are not drawn, and the line is cleared instead.
    if (this.trace.Count > 2)
    {
      this.lineRend.SetVertexCount(this.trace.Count);
      for (int index = 0; index < this.trace.Count; ++index)
        this.lineRend.SetPosition(index, this.trace[index]);
    }
    else
      this.lineRend.SetVertexCount(0);
  }

  /// <summary>
  /// Handler for the shield action; it loads the shield asset, and the result is handled in
  /// OnNixShieldLoaded.
  /// </summary>
  private void OnNixAction()
  {
    DownloadManager.LoadAsset("NixShield.unity3d", new DownloadManager.LoadAssetCallback(this.OnNixShieldLoaded), typeof (GameObject), null, false);
  }

  /// <summary>
  /// Attaches a shield clone to each direct child of the task root that is an active trigger or an
  /// NPC that has not faded, then starts the force-field loop and records the time so that Update
  /// can remove the shields later. It does nothing if the root is missing or the asset is not a
  /// GameObject.
  /// </summary>
  private void OnNixShieldLoaded(string path, object obj, object param)
  {
    GameObject level = GameObject.Find(MiniGameManager.Instance.taskRootName);
    if (!(level != null) || !(obj is GameObject))
      return;
    for (int index = 0; index < level.transform.childCount; ++index)
    {
      GameObject child = (level.transform.GetChild(index)).gameObject;
      LDSimpleTrigger trigger = child.GetComponent<LDSimpleTrigger>();
      NPCScript npc = child.GetComponent<NPCScript>();
      if (trigger != null && trigger.triggerActive || npc != null && !npc.faded)
      {
        GameObject shield = UnityEngine.Object.Instantiate<GameObject>((GameObject) obj);
        shield.name = "Shield" + (index + 1);
        shield.transform.parent = child.transform;
        shield.transform.localPosition = Vector3.zero;
        this.mShields.Add(shield);
      }
    }
    this.PlayNixClip("SFX_micro_game_throwing_force_field", true);
    this.mNixTime = Time.time;
  }

  /// <summary>
  /// Destroys all shields created by the last shield action and empties the list.
  /// </summary>
  private void RevertNixAction()
  {
    foreach (UnityEngine.Object @object in this.mShields)
      UnityEngine.Object.Destroy(@object);
    this.mShields.Clear();
  }

  /// <summary>
  /// Plays a looping or one-shot effect on a separate audio source, added the first time it is
  /// needed, so that effects do not interrupt the music source; nothing happens if the clip cannot
  /// be found.
  /// </summary>
  internal void PlayNixClip(string clipName, bool loop)
  {
    if (this.mAudioSource == null)
      this.mAudioSource = this.gameObject.AddComponent<AudioSource>();
    if (!(this.mAudioSource != null))
      return;
    AudioClip clip = SoundManager.Instance.GetClip(clipName);
    if (!(clip != null))
      return;
    this.mAudioSource.Stop();
    this.mAudioSource.clip = clip;
    this.mAudioSource.loop = loop;
    this.mAudioSource.Play();
  }

  private void Lose()
  {
    if (this.mGameEnd)
      return;
    this.mGameEnd = true;
    MiniGameManager.Instance.LoseGame(null);
  }

  /// <summary>
  /// Moves the state machine into Won; the win animation, the music and MiniGameManager.EndGame
  /// follow from Update over the next frames.
  /// </summary>
  public void Win()
  {
    if (this.mGameEnd)
      return;
    this.mGameEnd = true;
    this.state = ThrowingGameScript.States.Won;
  }

  /// <summary>
  /// States of the round; the default value, WaitForInit, leaves Update idle until Init runs, and
  /// Fade and FadeOut surround each start or restart.
  /// </summary>
  public enum States
  {
    WaitForInit,
    LoadPrefabs,
    Init,
    Ready,
    Load,
    Loading,
    Throwing1,
    Throwing2,
    WaitFly,
    Won,
    SendWin,
    Fail,
    SendFail,
    Done,
    Fade,
    FadeOut,
  }

  /// <summary>
  /// Camera anchors for the intro, play and ending, plus length, the blend duration in seconds that
  /// LateUpdate divides by.
  /// </summary>
  [Serializable]
  public class CameraIntro
  {
    public Transform start;
    public Transform work;
    public Transform end;
    public float length = 2f;
  }
}
