/*
 * Runs two kinds of nix creatures: world nixes that spawn at timed intervals on free spawn points,
 * and screen-space game nixes shown over task, microgame and minigame views. Setup code feeds it
 * prefabs, animation assets, sounds, spawn-point hierarchies and parameters from a TreeNode. Start
 * subscribes FrameUpdate to the frame notification; it waits for bSoundAdded and calls SpawnNix
 * once a random interval has passed. Game nixes go through an asynchronous chain: SpawnGameNix
 * loads a random asset, OnGameNixLoaded builds a dedicated camera and controller, and
 * OnLayoutLoaded connects that camera to a render texture in a UI frame. Stop clears registered
 * content and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class NixManager
{
	/// <summary>
	/// Only one instance is used: NixRandomizer and USGameNixTexture reach the manager through this
	/// field, so its state outlives each Start/Stop cycle.
	/// </summary>
	public static readonly NixManager Instance = new NixManager();
	
	private int mMinTimeBetweenSpawns;
	private int mMaxTimeBetweenSpawns;
	private int mMinActiveTime;
	private int mMaxActiveTime;
	/// <summary>
	/// -1 means no cap on occupied spawn points; SpawnNix skips the limit check for any negative
	/// value.
	/// </summary>
	private int mMaxActiveNix = -1;
	private float mMaxDistance;
	private float mGameNixGenerationDelay;
	private float mGameNixGenerationChance;
	private float mGameNixActionDelay;
	private float mTaskNixTriggerDistance;
	/// <summary>
	/// Asset path of the game nix last requested by SpawnGameNix, read back into the controller
	/// when the load completes.
	/// </summary>
	private string mCurrentGameNix = string.Empty;
	
	/// <summary>
	/// Time.time of the last world spawn; 0 is a sentinel for no spawn yet, which FrameUpdate
	/// replaces with a backdated time.
	/// </summary>
	private float mLastSpawnTime;
	private bool mGameNixClicked;
	private float mGameNixProbability = 1.0f;
	/// <summary>
	/// One-shot flag: the next SpawnNix uses the free point nearest the player, then resets it to
	/// false.
	/// </summary>
	private bool mSpawnNearest;
	private bool mMuted;
	
	private GameObject mGameLight;
	
	private List<GameObject> mNixes = new List<GameObject>();
	private List<string> mGameNixes = new List<string>();
	private List<SpawnPointData> mSpawnPoints = new List<SpawnPointData>();
	private List<SpawnPoint> mGameNormalSpawnPoints = new List<SpawnPoint>();
	private List<SpawnPoint> mGameWideSpawnPoints = new List<SpawnPoint>();
	private Dictionary<string, GameObject> mAnimations = new Dictionary<string, GameObject>();
	private List<GSFAsset> mAnimationAssets;

	private Dictionary<string, GameSettingsData> mGameSettings = new Dictionary<string, GameSettingsData>();
	
	/// <summary>
	/// Gate for world spawning: FrameUpdate does nothing until this is set true from outside, and
	/// Stop sets it back to false.
	/// </summary>
	public bool bSoundAdded = false;
	
	public float gameNixActionDelay
	{
		get { return mGameNixActionDelay; }
	}
	
	public float taskNixTriggerDistance
	{
		get { return mTaskNixTriggerDistance; }
	}
	
	public bool gameNixClicked
	{
		get { return mGameNixClicked; }
		set { mGameNixClicked = value; }
	}

	public bool spawnNearest
	{
		get { return mSpawnNearest; }
		set { mSpawnNearest = value; }
	}

	public bool muted
	{
		get { return mMuted; }
		set { mMuted = value; }
	}

	public GameObject gameLight
	{
		get { return mGameLight; }
		set { mGameLight = value; }
	}
	
	public List<GSFAsset> animationAssets
	{
		get { return mAnimationAssets; }
		set { mAnimationAssets = value; }
	}
	
	public void Start()
	{
		mLastSpawnTime = 0.0f;
		
		NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
	}
	
	public void Stop()
	{
		Clear();
		bSoundAdded = false;
		
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
	}
	
	/// <summary>
	/// Reads known child tags into fields. Unrecognised tags are ignored, and a tag that is absent
	/// leaves the previous value in place, so repeated calls merge. A GameSettings child rebuilds
	/// the per-game table.
	/// </summary>
	public void SetParameters(TreeNode treeNode)
	{
		foreach (TreeNode node in treeNode.children)
		{
			if (node.TagIs("MinTimeBetweenSpawns"))
			{
				mMinTimeBetweenSpawns = node.AsInt();
			}
			else if (node.TagIs("MaxTimeBetweenSpawns"))
			{
				mMaxTimeBetweenSpawns = node.AsInt();
			}
			else if (node.TagIs("MinActiveTime"))
			{
				mMinActiveTime = node.AsInt();
			}
			else if (node.TagIs("MaxActiveTime"))
			{
				mMaxActiveTime = node.AsInt();
			}
			else if (node.TagIs("MaxActiveNix"))
			{
				mMaxActiveNix = node.AsInt();
			}
			else if (node.TagIs("MaxDistance"))
			{
				mMaxDistance = node.AsFloat();
			}
			else if (node.TagIs("GameNixProbability"))
			{
				mGameNixProbability = node.AsFloat();
			}
			else if (node.TagIs("GameNixGenerationDelay"))
			{
				mGameNixGenerationDelay = node.AsFloat();
			}
			else if (node.TagIs("GameNixGenerationChance"))
			{
				mGameNixGenerationChance = node.AsFloat();
			}
			else if (node.TagIs("GameNixActionDelay"))
			{
				mGameNixActionDelay = node.AsFloat();
			}
			else if (node.TagIs("TaskNixTriggerDistance"))
			{
				mTaskNixTriggerDistance = node.AsFloat();
			}
			else if (node.TagIs("GameSettings"))
			{
				SetGameParameters(node);
			}
		}
	}
	
	/// <summary>
	/// Empties prefabs, game nix paths, spawn points and animations, and unmutes; timing
	/// parameters, game settings, the light and mLastSpawnTime are kept.
	/// </summary>
	public void Clear()
	{
		mMuted = false;
		
		mNixes.Clear();
		mGameNixes.Clear();
		mSpawnPoints.Clear();
		mGameNormalSpawnPoints.Clear();
		mGameWideSpawnPoints.Clear();
		mAnimations.Clear();
	}
	
	public void AddNix(GameObject nix)
	{
		mNixes.Add(nix);
	}
	
	public void AddGameNix(string nix)
	{
		mGameNixes.Add(nix);
	}

	/// <summary>
	/// The first animation registered under a name wins; later ones with the same name are ignored.
	/// </summary>
	public void AddNixAnimation( GameObject nixAnimation,string animationName )
	{
		if ( !mAnimations.ContainsKey(animationName) )
			mAnimations[animationName] = nixAnimation;
	}
		
	/// <summary>
	/// Expects a two-level hierarchy: each child is a group whose name becomes the spawn type, and
	/// each grandchild is one point stored by local position and rotation. A null root leaves the
	/// list empty, which stops world spawning.
	/// </summary>
	public void SetSpawnPoints(GameObject spawnPoints)
	{
		mSpawnPoints.Clear();
		
		if (spawnPoints != null)
		{
			for (int i = 0; i < spawnPoints.transform.childCount; i++)
			{
				Transform spawnType = spawnPoints.transform.GetChild(i);
				string type = spawnType.name;
				List<SpawnPoint> spawnPointList = new List<SpawnPoint>();
				
				for (int j = 0; j < spawnType.childCount; j++)
				{
					Transform spawnTransform = spawnType.GetChild(j);
					spawnPointList.Add(new SpawnPoint(spawnTransform.localPosition, spawnTransform.localRotation));
				}
				
				SpawnPointData spawnPointData;
				spawnPointData.name = type;
				spawnPointData.spawnPoints = spawnPointList;
				mSpawnPoints.Add(spawnPointData);
			}
		}
	}
		
	public void SetSounds(GameObject sounds)
	{
		if (sounds != null)
		{
			for (int i = 0; i < sounds.transform.childCount; i++)
			{
				GameObject sound = sounds.transform.GetChild(i).gameObject;
				SoundManager.Instance.AddClip(sound.name, sound.GetComponent<AudioSource>().clip, sound.name);
			}
		}
	}
	
	/// <summary>
	/// A child whose trimmed name is exactly SpawnNormal goes to the normal list; any other name
	/// goes to the wide list used on wider screens.
	/// </summary>
	public void SetGameSpawnPoints(GameObject spawnPoints)
	{
		mGameNormalSpawnPoints.Clear();
		mGameWideSpawnPoints.Clear();
		
		if (spawnPoints != null)
		{
			for (int i = 0; i < spawnPoints.transform.childCount; i++)
			{
				Transform spawnTransform = spawnPoints.transform.GetChild(i);
				if (spawnTransform.name.Trim() == "SpawnNormal")
				{
					mGameNormalSpawnPoints.Add(new SpawnPoint(spawnTransform.localPosition, spawnTransform.localRotation));
				}
				else
				{
					mGameWideSpawnPoints.Add(new SpawnPoint(spawnTransform.localPosition, spawnTransform.localRotation));

				}
			}
		}
	}
	
	/// <summary>
	/// Probability comes from a non-negative task value, else the game-type setting, else
	/// mGameNixProbability. Delay and chance come from the game-type setting if one exists, else
	/// from the globals. Example: task value -1 and a setting of 0.3 give 0.3; task value 0.5 gives
	/// 0.5 whatever the setting says.
	/// </summary>
	public void GetGameNixParameters(string gameType, out float nixProbability, out float nixGenerationDelay, out float nixGenerationChance)
	{
		// -1 stands for no current task, so the check below can tell it apart from a real
		// probability of 0.
		float defaultProbability = (TaskController.Instance.currentPlayerTask != null) ? TaskController.Instance.currentPlayerTask.NixProbability : -1.0f;
		nixProbability = (defaultProbability >= 0.0f) ? defaultProbability : mGameNixProbability;
		nixGenerationDelay = mGameNixGenerationDelay;
		nixGenerationChance = mGameNixGenerationChance;
		
		GameSettingsData gameSetting;
		if (gameType != null && mGameSettings.TryGetValue(gameType, out gameSetting))
		{
			if (defaultProbability < 0.0f)
			{
				nixProbability = gameSetting.nixProbability;
			}
			nixGenerationDelay = gameSetting.nixGenerationDelay;
			nixGenerationChance = gameSetting.nixGenerationChance;
		} 
	}
	
	public bool IsGameNixAllowed()
	{
		HUDManager.MenuState state = HUDManager.Instance.GetCurrentMenu();
		return (state == HUDManager.MenuState.Task || state == HUDManager.MenuState.Microgame || state == HUDManager.MenuState.Minigame);
	}

	public bool IsPlayerEnabled()
	{
		return !PlayerController.IsUIPaused && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Fishing && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Trading;
	}
	
	/// <summary>
	/// Each child's tag becomes a game-type key. Defaults are probability 0, delay 1 and chance 0,
	/// so a type listed without children never gets a nix. Dictionary.Add throws if two children
	/// share a tag.
	/// </summary>
	private void SetGameParameters(TreeNode treeNode)
	{
		mGameSettings.Clear();
		
		foreach (TreeNode node in treeNode.children)
		{
			string key = node.tag;
			GameSettingsData gameSetting = new GameSettingsData();
			gameSetting.nixProbability = 0.0f;
			gameSetting.nixGenerationDelay = 1.0f;
			gameSetting.nixGenerationChance = 0.0f;
			
			foreach (TreeNode childNode in node.children)
			{
				if (childNode.TagIs("NixProbability"))
				{
					gameSetting.nixProbability = childNode.AsFloat();
				}
				else if (childNode.TagIs("NixGenerationDelay"))
				{
					gameSetting.nixGenerationDelay = childNode.AsFloat();
				}
				else if (childNode.TagIs("NixGenerationChance"))
				{
					gameSetting.nixGenerationChance = childNode.AsFloat();
				}
			}
			
			mGameSettings.Add(key, gameSetting);
		}
	}

	private void FrameUpdate(float delta)
	{
		if (AWLoadingScreen.isActive)
			return;
		
		if (bSoundAdded) 
		{	
			if (mSpawnPoints.Count > 0 && mLastSpawnTime == 0.0f)
			{
				// Backdates the last spawn by the minimum interval. With min 10, the first frame
				// needs a draw below 10, which is impossible, so the first spawn fires on a later
				// frame that draws the minimum.
				mLastSpawnTime = Time.time - mMinTimeBetweenSpawns;
			}
		
			// Integer Random.Range excludes the upper bound, so +1 makes the maximum reachable.
			// Because the interval is redrawn every frame, a spawn happens on the first frame
			// whose draw falls below the elapsed time, and waits lean toward the minimum.
			int randomSpawnTime = UnityEngine.Random.Range(mMinTimeBetweenSpawns, mMaxTimeBetweenSpawns + 1);
		
			if (mSpawnPoints.Count > 0 && Time.time > mLastSpawnTime + randomSpawnTime)
			{
				// Set before SpawnNix so the interval restarts even when SpawnNix declines to
				// place a nix.
				mLastSpawnTime = Time.time;
				SpawnNix();
			}
		}	
	}
	
	/// <summary>
	/// The prefab and active time are drawn before any checks. The loop counts all points and free
	/// points and, if requested, tracks the free point nearest the player.
	/// </summary>
	private void SpawnNix()
	{
		int randomActiveTime = UnityEngine.Random.Range(mMinActiveTime, mMaxActiveTime + 1);
		int randomNix = UnityEngine.Random.Range(0, mNixes.Count);
		
		int count = 0;
		int countFree = 0;
		string nearestType = null;
		float nearestDistance = float.MaxValue;
		SpawnPoint nearestSpawn = null;

		foreach (SpawnPointData spawnPointData in mSpawnPoints)
		{
			var spawnPoints = spawnPointData.spawnPoints;
			count += spawnPoints.Count;
			
			foreach (SpawnPoint point in spawnPoints)
			{
				if (!point.IsOccupied())
				{
					countFree++;
					if (mSpawnNearest)
					{
						float distance = Vector3.Distance(point.position, PlayerController.Instance.gameObject.transform.position);
						if (distance < nearestDistance)
						{
							nearestType = spawnPointData.name;
							nearestDistance = distance;
							nearestSpawn = point;
						}
					}
				}
			}
		}
		
		// The nearest-point request lasts for one attempt, whether or not a nix is placed.
		mSpawnNearest = false;
	
		// At least half the points must be free, using integer division: with 5 points, 2 free
		// passes because 5/2 is 2, but 1 free does not.
		if (countFree > 0 && countFree >= count / 2)
		{
			// Occupied points count as active nixes; with a cap of 3, a spawn is allowed while at
			// most 2 points are occupied.
			if (mMaxActiveNix < 0 || (count - countFree) < mMaxActiveNix)
			{
				bool foundSpawnPoint = false;
				
				// Random picks retry until a free point turns up. The half-free check above
				// and free-point checks above guarantee one exists.
				while (!foundSpawnPoint)
				{
					// A nearest point, when found, is free and is used on the first pass.
					// Otherwise each pass draws a random group and a random point in it, and
					// nearestType takes that group's name.
					SpawnPoint spawnPoint = nearestSpawn;
					if (spawnPoint == null)
					{
						int randomSpawnType = UnityEngine.Random.Range(0, mSpawnPoints.Count);
						nearestType = mSpawnPoints[randomSpawnType].name;
						int randomSpawnPoint = UnityEngine.Random.Range(0, mSpawnPoints[randomSpawnType].spawnPoints.Count);
						spawnPoint = mSpawnPoints[randomSpawnType].spawnPoints[randomSpawnPoint];
					}
				
					if (!spawnPoint.IsOccupied())
					{
						foundSpawnPoint = true;
						
						GameObject instance = UnityEngine.Object.Instantiate(mNixes[randomNix]);
						NixController controller = instance.AddComponent<NixController>();
						// A kinematic, gravity-free Rigidbody lets the nix's colliders take part
						// in trigger events without physics moving it.
						Rigidbody body = instance.AddComponent<Rigidbody>();
						body.isKinematic = true;
						body.useGravity = false;
				
						LDSimpleTrigger[] ldTriggers = instance.GetComponentsInChildren<LDSimpleTrigger>();
						if (ldTriggers != null) {
							foreach (LDSimpleTrigger trigger in ldTriggers) {
								trigger.triggerDistance = mMaxDistance;
								trigger.onlyIfPlayerEnabled = true;
							}
						}
						
						controller.duration = randomActiveTime;
						controller.maxDistance = mMaxDistance;
						controller.type = nearestType;
						controller.spawnPoint = spawnPoint;
						
						// Spawn-in and spawn-out animations are looked up by fixed names; the loop
						// animation is keyed by the spawn group name, so each group can have its
						// own idle.
						GameObject animation;
						if (mAnimations.TryGetValue("ninjaSpawnIn_comboAnim.unity3d", out animation)) {
							controller.spawnInAnim = animation;
						}
						
						if (mAnimations.TryGetValue(nearestType + "_Loop_comboAnim.unity3d", out animation)) {
							controller.loopAnim = animation;
						}
						
						if (mAnimations.TryGetValue("ninjaSpawnOut_comboAnim.unity3d", out animation)) {
							controller.spawnOutAnim = animation;
						}
						
						foreach (var anim in mAnimations){
							controller.AddAnimations(anim.Value);
						}
						controller.StartAnimations();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The handler travels as the load parameter and is cast back in OnGameNixLoaded. Nothing
	/// happens when no game nixes are registered.
	/// </summary>
	public void SpawnGameNix(NixRandomizer.NixActionHandler nixActionHandler)
	{	
		if (mGameNixes.Count > 0)
		{	
			int randomNixIndex = UnityEngine.Random.Range(0, mGameNixes.Count);
			mCurrentGameNix = mGameNixes[randomNixIndex];
			DownloadManager.LoadAsset(mCurrentGameNix, OnGameNixLoaded, typeof(GameObject), nixActionHandler, false);
		}
	}
	
	private void OnGameNixLoaded(string path, System.Object gameObj, System.Object param)
	{
		// The minigame camera is preferred and Main Camera is the fallback, but Main Camera must
		// exist in either case because its field of view is copied below.
		GameObject controllerCamera = GameObject.Find("Main Camera");
		Camera mainCamera = MiniGameManager.Instance.FindMiniGameCamera();



		if(mainCamera == null && controllerCamera != null)
			mainCamera = controllerCamera.GetComponent<Camera>();


		if (controllerCamera != null && mainCamera != null)
		{
			// The nix camera is a sibling of the chosen camera with the same local pose, so it
			// shares that viewpoint.
			GameObject cameraParent = mainCamera.transform.parent.gameObject;
			GameObject nixCameraGO = new GameObject("NixCamera");
			nixCameraGO.transform.parent = cameraParent.transform;
			nixCameraGO.transform.localPosition = mainCamera.transform.localPosition;
			nixCameraGO.transform.localRotation = mainCamera.transform.localRotation;
			
			Camera nixCamera = nixCameraGO.AddComponent<Camera>();

			nixCamera.clearFlags = CameraClearFlags.SolidColor;

			// A fully transparent clear colour leaves only the nix visible in the render texture.
			nixCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			nixCamera.orthographic = mainCamera.orthographic;
			nixCamera.orthographicSize = mainCamera.orthographicSize;
			nixCamera.nearClipPlane = 0.1f;
			nixCamera.farClipPlane = 10;
			nixCamera.fieldOfView = controllerCamera.GetComponent<Camera>().fieldOfView;
			nixCamera.rect = mainCamera.rect;
			nixCamera.depth = 0.0f;
			// The nix camera keeps only the ScreenNix layer bit and the main camera drops it, so
			// each camera draws either the nix layer or the rest; & 31 keeps the shift within an
			// int's 32 bits.
			nixCamera.cullingMask &= 1 << (RaycastLayer.ScreenNix & 31);
			mainCamera.cullingMask &= ~(1 << (RaycastLayer.ScreenNix & 31));
			
			GameObject nix = UnityEngine.Object.Instantiate(gameObj as GameObject);
			
			// OnLayoutLoaded and USGameNixTexture find the nix camera through this parent.
			nix.transform.parent = nixCameraGO.transform;
			
			GameNixController controller = nix.AddComponent<GameNixController>();
			controller.currentNix = mCurrentGameNix;
			controller.actionDelay = mGameNixActionDelay;
			controller.nixActionHandler = (NixRandomizer.NixActionHandler)param;
			
			// Example with z and w both 1: 1920x1080 gives 1.78 and picks a wide point; 1024x768
			// gives 1.33 and picks a normal point if any exist.
			float aspectRatio = (UIManager.Instance.centerFrame.z * Screen.width) / (UIManager.Instance.centerFrame.w * Screen.height);
			if (aspectRatio <= 1.5f && mGameNormalSpawnPoints.Count > 0)
			{
				int randomSpawnIndex = UnityEngine.Random.Range(0, mGameNormalSpawnPoints.Count);
				controller.spawnPoint = mGameNormalSpawnPoints[randomSpawnIndex];
			}
			else
			{
				int randomSpawnIndex = UnityEngine.Random.Range(0, mGameWideSpawnPoints.Count);
				controller.spawnPoint = mGameWideSpawnPoints[randomSpawnIndex];
			}
			controller.mainCamera = mainCamera;
			controller.StartAnimations();
			
			// USGameNixTexture sets this again on each update while the pointer is over the nix.
			mGameNixClicked = false;
			
			// The nix instance is passed as the parameter so OnLayoutLoaded can reach its camera
			// and controller.
			DownloadManager.LoadAsset("UI/Layouts/Game_Nix_Layout.txt", OnLayoutLoaded, typeof(TreeNode), nix);

			if (mGameLight != null)
			{
				GameObject light = UnityEngine.Object.Instantiate(mGameLight);
				light.transform.parent = nixCameraGO.transform;
			}
		}
		else
		{
			Debug.LogError("NixManager: SpawnGameNix: Camera not found");
		}
	}
	
	/// <summary>
	/// The frame goes in at front index 0. A screen-sized render texture with a 24-bit depth buffer
	/// is created if the widget has none; the nix camera renders into it, and the widget's
	/// USGameNixTexture receives the nix for hit testing.
	/// </summary>
	private void OnLayoutLoaded(string path, System.Object node, System.Object param)
	{
		UIManager.Instance.SerializeFrom(node as TreeNode);
		
		UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Game_Nix_Layout") as UIFrame;
		
		if (frame != null)
		{
			UIManager.Instance.InsertFrontFrameAt(frame, 0);
	
			UIRenderTexture render = frame.FindWidget("Nix Texture") as UIRenderTexture;
			if (render != null)
			{
				if (render.texture == null)
				{
					render.texture = new RenderTexture(Screen.width, Screen.height, 24);
				}
				
				GameObject nix = param as GameObject;
				GameNixController controller = nix.GetComponent<GameNixController>();
				controller.renderWidget = frame;
				GameObject nixCameraObj = nix.transform.parent.gameObject;
				nixCameraObj.GetComponent<Camera>().targetTexture = render.texture;
				nixCameraObj.AddComponent<RenderToTextureCamera>();
				
				USGameNixTexture nixTexture = render.GetScript<USGameNixTexture>();
				if (nixTexture != null)
				{
					nixTexture.nix = nix;
				}
			}
		}
	}	
	
	private struct GameSettingsData
	{
		public float nixProbability;
		public float nixGenerationDelay;
		public float nixGenerationChance;
	}
	
	/// <summary>
	/// The name feeds controller.type and the loop animation key in SpawnNix.
	/// </summary>
	private struct SpawnPointData
	{
		public string name;
		public List<SpawnPoint> spawnPoints;
	}
}
