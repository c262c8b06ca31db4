/*
 * Runs the wheel mini-game screen: StartGame checks that no other mode is busy, moves to a camera
 * placed beside the wheel, and once the fade ends fetches spin data, loads the UI layout and wires
 * its buttons. A spin goes out to the wheel as the SpinWheel notification and comes back as
 * WheelStopped, after which the prize is shown; closing the prize window awards it and re-enables
 * the buttons after a delay. The flags mGameActive and mWheelSpinning gate every handler, and a
 * per-frame handler drives the countdown, the end of dialogue and the delayed re-enable. Closing
 * or cancelling restores the original camera, culling mask and player controls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WheelGameUIManager
{
	private const int cRequeryTime = 2;
	private const float cFadeTime = 2f;
	private const string cLayoutFile = "UI/Layouts/KarmasWheel_Layout.txt";
	private const string cStoreLayoutFile = "UI/Layouts/E_Store_Coins_Layout.txt";
	private const string cZoomInAnimation = "movecharacter";
	private const string cZoomOutAnimation = "IdleSpot";
	private const string cTalkAnimation = "communication001";
	private const string cIdleAnimation = "idle001";
	private const string cFanfare = "fanfare.mp3";
	/// <summary>
	/// Space-separated prize tier names; a prize layer of 1, 2 or 3 picks the first, second or
	/// third word.
	/// </summary>
	private const string cPrizeTypes = "Average Good Grand";

	/// <summary>
	/// Carries a clip name and its volume channel through LoadAudioClip as the callback parameter,
	/// so LoadAudioClipHandler knows how to play the clip and whether it is dialogue.
	/// </summary>
	private struct AudioData
	{
		private string mName;
		private SoundManager.VolumeSource mType;

		public string name
		{
			get { return mName; }
		}

		public SoundManager.VolumeSource type
		{
			get { return mType; }
		}

		public AudioData(string name, SoundManager.VolumeSource type)
		{
			mName = name;
			mType = type;
		}
	}

	/// <summary>
	/// Sound objects found beside the wheel; each is used only if it has an AudioSource, and any of
	/// them may be null.
	/// </summary>
	public struct WheelSounds
	{
		public GameObject click;
		public GameObject spin;
		public GameObject start;
	}

	/// <summary>
	/// The main camera's culling mask saved by ZoomIn and put back by ZoomOutCallback.
	/// </summary>
	private int mCullingMask;
	/// <summary>
	/// One-based slot where the last prize spin stopped, later passed to AwardItem.
	/// </summary>
	private int mSlot;
	private int mTotalSpins;
	private float mTimeToNextSpin;
	private bool mGameActive;
	private bool mGameInitialized;
	private bool mWheelSpinning;
	private bool mFreeSpin;
	/// <summary>
	/// Id of a purchased spin, set only by BuySpinCallback and cleared once the prize is handled.
	/// </summary>
	private GSFOID mSpinId;
	private GameObject mGameObject;
	private GameObject mCameraPosition;
	private CameraScript mGameCamera;
	private CameraScript mOriginalCamera;
	/// <summary>
	/// Timers below use DateTime.MinValue to mean "not scheduled"; FrameUpdateHandler acts on a
	/// timer only once it is set and has passed.
	/// </summary>
	private DateTime mStartTime = DateTime.MinValue;
	private DateTime mDisplayTime = DateTime.MinValue;
	private DateTime mQueryTime = DateTime.MinValue;
	private DateTime mEnableTime = DateTime.MinValue;
	private DateTime mStopDialogueTime = DateTime.MinValue;
	private string mSkipText = @"<b>You do not have enough Privaza eStore Points to purchase this item.</b><br /><br />eStore Points may be purchased from Privaza eStore. Get your parents permission before purchasing items or disclosing information online.";
	/// <summary>
	/// Spin count recorded at the last server query; -1 means no requery loop is running (see
	/// UpdateTime).
	/// </summary>
	private int mPrevNumSpins = -1;
	private string[] mPrizeTypes = cPrizeTypes.Split(' ');
	private List<EventDelegate> mEventDelegates = new List<EventDelegate>();
	private WheelSounds mWheelSounds = new WheelSounds();

	public void StartGame(GameObject gameObject)
	{
		// Opens only when no other game mode, loading screen or transition is in progress;
		// otherwise the call does nothing.
		if (!mGameActive &&
			!USDressingArea.loading &&
			!RewardSequenceManager.Instance.isActive &&
			!QuestManager.Instance.isMultiplayerRunning &&
			!MiniGameManager.Instance.isInMinigame &&
			!SeasonalGamesManager.Instance.waitingForAward &&
			!AWLoadingScreen.isActive &&
			!TransitionManager.Instance.QueueActive("TransitionQueue"))
		{
			mGameObject = gameObject;

			if (mGameObject.transform.parent != null)
			{
				// The camera spot and the sound objects are looked up as siblings of the clicked
				// object, under its parent.
				Transform cameraPos = mGameObject.transform.parent.FindChild("CameraPosition");

				if (cameraPos != null)
				{
					mCameraPosition = cameraPos.gameObject;
				}
				else
				{
					Debugger.LogError("Camera position for wheel not found");
				}

				mWheelSounds.click = GetSoundEffect("SFX");
				mWheelSounds.spin = GetSoundEffect("SFXspin");
				mWheelSounds.start = GetSoundEffect("SFXwheel");
			}
			else
			{
				Debugger.LogError("Wheel game parent game object not found");
			}

			// The game starts only when a camera position was found; everything else in a session
			// depends on it.
			if (mCameraPosition != null)
			{
				mPrevNumSpins = -1;
				mStopDialogueTime = DateTime.MinValue;
				mEnableTime = DateTime.MinValue;
				mGameActive = true;
				mGameInitialized = false;
				mWheelSpinning = false;
				mFreeSpin = false;
				mSpinId = null;
				// FrameUpdateHandler stays subscribed until ZoomOutCallback removes it, whether
				// the game is closed or cancelled.
				NotificationService<float>.AddListener("FrameUpdate", FrameUpdateHandler);
				// Stop any running reward sequence.
				RewardSequenceAsyncManager.Instance.StopSequence();
				ZoomIn(cFadeTime);
			}
		}
	}

	/// <summary>
	/// Unlike CloseGameHandler, this skips the camera fade and calls ZoomOutCallback at once, so
	/// the cameras, culling mask, controls and listeners are restored immediately, even mid-spin.
	/// </summary>
	public void CancelGame()
	{
		if (mGameActive)
		{
			mGameActive = false;
			RemoveEventDelegates();
			EventReceiver.TriggerEvent("CloseWheelGameUI", null);
			CameraController.Instance.DeactivateImmediate(mGameCamera);
			CameraController.Instance.Activate(mOriginalCamera, 0);
			ZoomOutCallback(null);
		}
	}

	public void CleanUp()
	{
		CancelGame();
	}

	public void UpdateDisplay()
	{
		if (mGameActive)
		{
			WheelGameManager.Instance.GetSpinData(false, SpinDataUpdateCallback);
		}
	}

	/// <summary>
	/// Returns the named sibling of the wheel object, or null with a warning when it is absent.
	/// </summary>
	private GameObject GetSoundEffect(string name)
	{
		GameObject gameObject = null;
		Transform child = mGameObject.transform.parent.FindChild(name);

		if (child != null)
		{
			gameObject = child.gameObject;
		}
		else
		{
			Debugger.LogWarning("Sound effect " + name + " for wheel not found");
		}

		return gameObject;
	}

	/// <summary>
	/// Fades from the current camera to one on the wheel's camera position, reusing its
	/// CameraScript or adding one, and ZoomInCallback continues once the fade ends.
	/// </summary>
	private void ZoomIn(float fadeTime)
	{
		mOriginalCamera = CameraController.Instance.activeCamera;
		mGameCamera = mCameraPosition.GetComponent<CameraScript>();

		if (mGameCamera == null)
		{
			mGameCamera = mCameraPosition.AddComponent<CameraScript>();
		}

		CameraController.Instance.Deactivate(mOriginalCamera, fadeTime);
		CameraController.Instance.Activate(mGameCamera, fadeTime, ZoomInCallback);
		PlayNPCAnimation(cZoomInAnimation, null, false);
		NotificationService<bool>.Notify("CloseCurtain", true);
		mCullingMask = CameraController.Instance.GetComponent<Camera>().cullingMask;

		// Clears the NPCSyncPlayer and Avatar bits so those layers are not drawn; every other bit
		// of the saved mask is kept.
		int layerMask = ~(1 << RaycastLayer.NPCSyncPlayer) & ~(1 << RaycastLayer.Avatar);

		CameraController.Instance.GetComponent<Camera>().cullingMask = mCullingMask & layerMask;
		EnableControls(false);
	}

	private void ZoomInCallback(object param)
	{
		// Cancelling during the fade clears mGameActive, so a late callback starts nothing.
		if (mGameActive)
		{
			WheelGameManager.Instance.GetSpinData(true, SpinDataCallback);
			mGameCamera.range = new Vector3(0.3f, 10, 45);
		}
	}

	/// <summary>
	/// First spin data of a session; the layout is only loaded after this arrives, so the countdown
	/// has valid data when the UI appears.
	/// </summary>
	private void SpinDataCallback(int totalSpins, float timeToNextSpin)
	{
		if (mGameActive)
		{
			mTotalSpins = totalSpins;
			mTimeToNextSpin = timeToNextSpin;
			mStartTime = DateTime.Now;
			mDisplayTime = DateTime.Now;
			mGameInitialized = true;
			DownloadManager.LoadAsset(cLayoutFile, LayoutLoadedHandler, typeof(TreeNode));
		}
	}

	/// <summary>
	/// Restores through a fade; ZoomOutCallback does the rest of the cleanup once the original
	/// camera is active.
	/// </summary>
	private void ZoomOut(float fadeTime)
	{
		CameraController.Instance.Deactivate(mGameCamera, fadeTime);
		CameraController.Instance.Activate(mOriginalCamera, fadeTime, ZoomOutCallback);
		PlayNPCAnimation(cZoomOutAnimation, null, false);
		NotificationService<bool>.Notify("OpenCurtain", true);
	}

	private void ZoomOutCallback(object param)
	{
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdateHandler);
		NotificationService<bool>.RemoveListener("UpdateWheelIcon", ItemAwardedHandler);
		NotificationService<int>.RemoveListener("WheelStopped", WheelStoppedHandler);
		CameraController.Instance.GetComponent<Camera>().cullingMask = mCullingMask;
		NPCController.clikedNPC = null;
		EnableControls(true);
		mGameActive = false;
		mWheelSpinning = false;
	}

	private void EnableControls(bool enable)
	{
		// Pausing the player, hiding names and arrows, and showing the wheel HUD are all switched
		// together by one flag.
		PlayerController.isPaused = !enable;

		if (ResolutionManager.Instance.playerNames)
		{
			EntityName.ShowAll = enable;
		}

		NPCName.ShowAll = enable;
		ArrowManager.Instance.Show(enable);
		HUDManager.Instance.ToggleWheelGameHUD(!enable);
	}

	/// <summary>
	/// Expects the wheel object's first child to hold the scene animation and that child's first
	/// child to be the NPC; onNpc picks the NPC and cross-fades, otherwise the scene object plays
	/// without blending.
	/// </summary>
	private void PlayNPCAnimation(string name, string nextName, bool onNpc)
	{
		if (mGameObject.transform.GetChildCount() > 0)
		{
			GameObject animObject = mGameObject.transform.GetChild(0).gameObject;

			if (onNpc)
			{
				if (animObject.transform.GetChildCount() > 0)
				{
					GameObject npcObject = animObject.transform.GetChild(0).gameObject;

					PlayAnimation(npcObject, name, nextName, true);
				}
				else
				{
					Debugger.LogWarning("Game object for NPC not found under " + animObject.name);
				}
			}
			else
			{
				PlayAnimation(animObject, name, nextName, false);
			}
		}
		else
		{
			Debugger.LogWarning("Game object for NPC not found under " + mGameObject.name);
		}
	}

	private void PlayAnimation(GameObject gameObject, string name, string nextName, bool blend)
	{
		if (gameObject.GetComponent<Animation>() != null)
		{
			if (blend)
			{
				gameObject.GetComponent<Animation>().CrossFade(name, 0.5f, PlayMode.StopAll);

				// The follow-up clip waits for the current one to finish (CompleteOthers), so talk
				// animations fall back to idle by themselves; without blending the follow-up is
				// never played.
				if (!string.IsNullOrEmpty(nextName))
				{
					gameObject.GetComponent<Animation>().PlayQueued(nextName, QueueMode.CompleteOthers, PlayMode.StopAll);
				}
			}
			else if (!gameObject.GetComponent<Animation>().Play(name, PlayMode.StopAll))
			{
				Debugger.LogWarning("Animation clip " + name + " on " + gameObject.name + " not found");
			}
		}
		else
		{
			Debugger.LogWarning("Animation on " + gameObject.name + " not found");
		}
	}

	private void LayoutLoadedHandler(string path, object node, object param)
	{
		// A layout arriving after the game was closed is ignored.
		if (mGameActive)
		{
			UIManager.Instance.SerializeFrom(node as TreeNode);

			// Each button handler is tracked so RemoveEventDelegates can unregister all of them
			// when the game closes.
			AddEventDelegate("BuySpin", BuySpinHandler);
			AddEventDelegate("SpinWheelGame", SpinWheelHandler);
			AddEventDelegate("CloseWheelGame", CloseGameHandler);
			AddEventDelegate("ClosePrizeWindow", ClosePrizeWindowHandler);

			UpdateUI();
			UpdateTime();
			SetSpeechText("LOC_SpinEncouragement_", "DIAG_SPZ_Karma_Spin_Encouragement{0}.mp3");
			PlayNPCAnimation(cTalkAnimation, cIdleAnimation, true);
		}
	}

	/// <summary>
	/// Exactly one of the three spin buttons is shown: the free spin button whenever a free spin is
	/// pending, else Spin with spins left, else pay to spin. For example, 3 spins and no free spin
	/// shows only Spin.
	/// </summary>
	private void UpdateUI()
	{
		int spinsLeft = WheelGameManager.Instance.numSpins;
		
		EventReceiver.TriggerEvent("TotalSpins", mTotalSpins.ToString());
		EventReceiver.TriggerEvent("SpinsLeft", spinsLeft.ToString());
		EventReceiver.TriggerEvent("SpinCost", WheelGameManager.Instance.spinCost.ToString());
		EventReceiver.TriggerEvent("ShowSpin", (spinsLeft > 0) && !mFreeSpin);
		EventReceiver.TriggerEvent("ShowFreeSpin", mFreeSpin);
		EventReceiver.TriggerEvent("ShowPayToSpin", (spinsLeft == 0) && !mFreeSpin);
	}

	private void UpdateTime()
	{
		// Without a positive wait or before the first data arrives, the countdown text is blanked.
		if (mTimeToNextSpin > 0 && mGameInitialized)
		{
			// Subtracts the seconds elapsed since the data arrived from the server's wait. For
			// example, a wait of 125 seconds checked 5 seconds later gives 120, shown as "02:00".
			float timeLeft = mTimeToNextSpin + (float)(mStartTime - DateTime.Now).TotalMilliseconds / 1000;
			int timeInSeconds = Math.Max((int)timeLeft, 0);
			string timeText = (timeInSeconds / 60).ToString("D2") + ":" + (timeInSeconds % 60).ToString("D2");

			EventReceiver.TriggerEvent("TimeToNextSpin", timeText);

			// Stable means the spin count has not changed since the last query; any change ends
			// the requery loop by resetting mPrevNumSpins to -1.
			bool stable = mPrevNumSpins >= 0 && (mPrevNumSpins == WheelGameManager.Instance.numSpins);

			if (!stable)
			{
				mPrevNumSpins = -1;
			}

			if (!mWheelSpinning)
			{
				// Queries again when the countdown runs out, or every two seconds while the count
				// stays the same as at the last query; no query is made while the wheel spins.
				if (timeLeft < 0 || (stable && DateTime.Now > mQueryTime))
				{
					mPrevNumSpins = WheelGameManager.Instance.numSpins;
					mQueryTime = DateTime.Now + new TimeSpan(2 * TimeSpan.TicksPerSecond);
					WheelGameManager.Instance.GetSpinData(true, SpinDataUpdateCallback);
				}
			}
		}
		else
		{
			EventReceiver.TriggerEvent("TimeToNextSpin", string.Empty);
		}
	}

	/// <summary>
	/// Unlike SpinDataCallback this does not check mGameActive and does not load the layout; it
	/// refreshes the buttons and countdown, restarting the countdown from now.
	/// </summary>
	private void SpinDataUpdateCallback(int totalSpins, float timeToNextSpin)
	{
		mTotalSpins = totalSpins;
		mTimeToNextSpin = timeToNextSpin;
		mStartTime = DateTime.Now;
		mDisplayTime = DateTime.Now;
		UpdateUI();
		UpdateTime();
	}

	private void FrameUpdateHandler(float delta)
	{
		// When the dialogue clip ends, hides the speech bubble and returns the NPC to idle.
		if (mStopDialogueTime > DateTime.MinValue && DateTime.Now > mStopDialogueTime)
		{
			mStopDialogueTime = DateTime.MinValue;
			EventReceiver.TriggerEvent("ShowSpeech", false);
			PlayNPCAnimation(cIdleAnimation, null, true);
		}

		// Ends the spin lock and enables the buttons once the delay set after a prize has passed.
		if (mEnableTime > DateTime.MinValue && DateTime.Now > mEnableTime)
		{
			mEnableTime = DateTime.MinValue;
			mWheelSpinning = false;
			EventReceiver.TriggerEvent("SpinButtonEnabled", null);
			EventReceiver.TriggerEvent("CloseButtonEnabled", null);
		}

		// The countdown text is refreshed at most once per second, not every frame.
		if ((DateTime.Now - mDisplayTime).TotalMilliseconds >= 1000)
		{
			mDisplayTime = DateTime.Now;
			UpdateTime();
		}
	}

	private void BuySpinHandler(object param)
	{
		if (mGameActive && !mWheelSpinning)
		{
			int currentEStoreAmount = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.ESTORE);

			// Buys only if the store balance covers the spin cost; otherwise opens the store with
			// the message in mSkipText.
			if (currentEStoreAmount >= WheelGameManager.Instance.spinCost)
			{
				WheelGameManager.Instance.BuySpin(BuySpinCallback);
			}
			else
			{
				OutsideLinkHandler.OpenEstore(mSkipText, "karmas_wheel_spins");
			}
		}
	}

	private void BuySpinCallback(GSFOID spinId)
	{
		// A null id means the purchase did not go through, so no spin starts.
		if (spinId != null)
		{
			mSpinId = spinId;
			SpinWheelHandler(null);
		}
	}

	private void SpinWheelHandler(object param)
	{
		if (mGameActive && !mWheelSpinning)
		{
			// Sets the spin lock and subscribes to WheelStopped before notifying SpinWheel, so the
			// result from WheelSpinner is not missed.
			mWheelSpinning = true;
			EventReceiver.TriggerEvent("ShowSpeech", false);
			EventReceiver.TriggerEvent("SpinButtonDisabled", null);
			EventReceiver.TriggerEvent("CloseButtonDisabled", null);
			NotificationService<int>.AddListener("WheelStopped", WheelStoppedHandler);
			NotificationService<WheelSounds>.Notify("SpinWheel", mWheelSounds);
		}
	}

	private void CloseGameHandler(object param)
	{
		// Closing is ignored while the wheel spins.
		if (mGameActive && !mWheelSpinning)
		{
			RemoveEventDelegates();
			EventReceiver.TriggerEvent("CloseWheelGameUI", null);
			ZoomOut(cFadeTime);
			UIManager.Instance.RemoveSkin("UI/Skins/KarmasWheel_Texture.txt");
		}
	}

	private void WheelStoppedHandler(int slot)
	{
		if (mGameActive)
		{
			int count = 0;
			int layer = 0;
			GSFOID itemId = null;

			// WheelStopped is handled once per spin; SpinWheelHandler subscribes again for the
			// next one.
			NotificationService<int>.RemoveListener("WheelStopped", WheelStoppedHandler);

			// Slot is one-based as sent by WheelSpinner. A slot with no item grants a free spin,
			// and the buttons are enabled at once instead of after the prize delay.
			if (WheelGameManager.Instance.GetItem(slot, out itemId, out count, out layer))
			{
				mFreeSpin = false;
				mSlot = slot;
				OpenPrizeWindow(itemId, count, layer);
				NotificationService<bool>.Notify("PrizeWin", true);
			}
			else
			{
				mFreeSpin = true;
				mWheelSpinning = false;
				EventReceiver.TriggerEvent("SpinButtonEnabled", null);
				EventReceiver.TriggerEvent("CloseButtonEnabled", null);
				SetSpeechText("LOC_FreeSpin_", "DIAG_SPZ_Karma_Free_Spin{0}.mp3");
				PlayNPCAnimation(cTalkAnimation, cIdleAnimation, true);
			}

			UpdateUI();
		}
	}

	private void OpenPrizeWindow(GSFOID itemId, int count, int layer)
	{
		// Clears the previous prize's panels, image and names first so nothing stale shows.
		EventReceiver.TriggerEvent("ShowCoinsPanel", false);
		EventReceiver.TriggerEvent("ShowXPPanel", false);
		EventReceiver.TriggerEvent("PrizeItemImage", null);
		EventReceiver.TriggerEvent("PrizeItemName", string.Empty);
		EventReceiver.TriggerEvent("PrizeCollectionName", string.Empty);

		// Coin and XP prizes are player stats and are shown directly; any other item is looked up
		// as assets, and its window opens when the lookup or its text finishes loading.
		object statType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(itemId);

		if (statType != null)
		{
			GSFPlayerStatsType.GSFValue statId = (GSFPlayerStatsType.GSFValue)statType;

			switch (statId)
			{
				case GSFPlayerStatsType.GSFValue.MONEY:
					EventReceiver.TriggerEvent("ShowCoinsPanel", true);
					EventReceiver.TriggerEvent("PrizeItemName", count + " Coins");
					break;
				case GSFPlayerStatsType.GSFValue.EXPERIENCE:
					EventReceiver.TriggerEvent("ShowXPPanel", true);
					EventReceiver.TriggerEvent("PrizeItemName", count + " XP Points");
					break;
				default:
					Debugger.LogWarning("Unsupported award type " + statId);
					break;
			}

			EventReceiver.TriggerEvent("ShowPrizeWindow", true);
		}
		else
		{
			List<GSFOID> oids = new List<GSFOID>();

			oids.Add(itemId);

			QuestManager.Instance.GetAssetsByOIDs(oids, GetItemAssetsHandler);
		}

		// Layer must be 1 to 3, or mPrizeTypes throws. For example, layer 2 uses
		// "LOC_WheelGamePrize_2_", "DIAG_SPZ_Karma_Good_Prize{0}.mp3" and the animation
		// "GoodPrize".
		SetSpeechText("LOC_WheelGamePrize_" + layer + "_", "DIAG_SPZ_Karma_" + mPrizeTypes[layer - 1] + "_Prize{0}.mp3");
		PlayNPCAnimation(mPrizeTypes[layer - 1] + "Prize", cIdleAnimation, true);

		AudioData audioData = new AudioData(cFanfare, SoundManager.VolumeSource.Sounds);
		SoundManager.Instance.LoadAudioClip(cFanfare, LoadAudioClipHandler, audioData);
	}

	private void GetItemAssetsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetAssetsByOIDsSvc.GSFResponse getResponse = response.Body as GSFGetAssetsByOIDsSvc.GSFResponse;
		GSFGetAssetsByOIDsSvc.GSFRequest getRequest = request.Body as GSFGetAssetsByOIDsSvc.GSFRequest;

		if (getResponse.assets != null && getResponse.assets.Count > 0)
		{
			bool found = false;
			List<GSFAsset> assetList = null;
			// Only one id is ever requested, so the first id in the request is the prize.
			GSFOID itemId = getRequest.oids[0];

			if (getResponse.assets[0].assetMap.TryGetValue("Images", out assetList) && assetList != null)
			{
				foreach (GSFAsset asset in assetList)
				{
					// Uses the first image that is not an inventory or wheel icon.
					if (asset.groupName != "Inventory Icon" && asset.groupName != "Wheel Icon")
					{
						DownloadManager.LoadAsset(asset, ImageHandler, typeof(Texture2D), itemId);
						found = true;
						break;
					}
				}

				if (!found)
				{
					Debugger.LogWarning("Image for prize not found");
				}
			}

			if (getResponse.assets[0].assetMap.TryGetValue("Text", out assetList) && assetList != null && assetList.Count > 0)
			{
				// The prize window is opened by TextHandler after the text loads; without text it
				// opens here right away.
				DownloadManager.LoadAsset(assetList[0], TextHandler, typeof(TreeNode), itemId);
			}
			else
			{
				Debugger.LogWarning("Text for prize not found");
				EventReceiver.TriggerEvent("ShowPrizeWindow", true);
			}
		}
		else
		{
			Debugger.LogWarning("Assets for prize not found");
			EventReceiver.TriggerEvent("ShowPrizeWindow", true);
		}
	}

	private void ImageHandler(string path, object obj, object param)
	{
		if (obj != null && obj is Texture2D)
		{
			EventReceiver.TriggerEvent("PrizeItemImage", (Texture2D)obj);
		}
		else
		{
			Debugger.LogWarning("Bad image for prize " + (GSFOID)param);
		}
	}

	/// <summary>
	/// Shows the item's name and, when Collection_Name is present, opens the collection prize
	/// window instead of the plain one; a missing or bad file still opens the plain window.
	/// </summary>
	private void TextHandler(string path, object obj, object param)
	{
		bool found = false;

		if (obj != null && obj is TreeNode)
		{
			TreeNode treeNode = (TreeNode)obj;

			if (treeNode.children != null)
			{
				foreach (TreeNode item in treeNode.children)
				{
					if (item.TagIs("Name"))
					{
						EventReceiver.TriggerEvent("PrizeItemName", item.AsString());
					}
					else if (item.TagIs("Collection_Name"))
					{
						EventReceiver.TriggerEvent("PrizeCollectionName", item.AsString());
						found = true;
					}
				}
			}
			else
			{
				Debugger.LogWarning("Empty JSON file for prize " + (GSFOID)param);
			}
		}
		else
		{
			Debugger.LogWarning("Bad JSON file for prize " + (GSFOID)param);
		}

		if (found)
		{
			EventReceiver.TriggerEvent("ShowCollectionPrizeWindow", true);
		}
		else
		{
			EventReceiver.TriggerEvent("ShowPrizeWindow", true);
		}
	}

	private void LoadAudioClipHandler(string path, object obj, object param)
	{
		AudioData audioData = (AudioData)param;

		if (obj != null && obj is AudioClip)
		{
			AudioClip audioClip = (AudioClip)obj;

			audioClip.name = audioData.name;
			SoundManager.Instance.AddTemporaryAudio(path, audioClip, audioData.name);
			SoundManager.Instance.Play(audioClip, audioData.type);

			// Only dialogue schedules the end of speech; the fanfare plays without touching the
			// timer.
			if (audioData.type == SoundManager.VolumeSource.Dialogue)
			{
				// There are 10,000,000 ticks per second, so a 3.2 second clip ends the speech
				// 32,000,000 ticks from now.
				mStopDialogueTime = DateTime.Now + new TimeSpan((long)(10000000 * audioClip.length));
			}
		}
		else
		{
			Debugger.LogWarning("Bad audio clip for " + audioData.name);
		}
	}

	private void ClosePrizeWindowHandler(object param)
	{
		EventReceiver.TriggerEvent("ShowPrizeWindow", false);
		EventReceiver.TriggerEvent("ShowCollectionPrizeWindow", false);
		// Subscribes before AwardItem so a notification raised during the award reaches
		// ItemAwardedHandler; a false return runs the same handler directly.
		NotificationService<bool>.AddListener("UpdateWheelIcon", ItemAwardedHandler);
		// Keeps the buttons locked for two seconds in case no award notification arrives;
		// ItemAwardedHandler moves this on.
		mEnableTime = DateTime.Now + new TimeSpan(2 * TimeSpan.TicksPerSecond);

		if (!WheelGameManager.Instance.AwardItem(mSlot, mSpinId))
		{
			ItemAwardedHandler(false);
		}
	}

	private void ItemAwardedHandler(bool awarded)
	{
		if (awarded)
		{
			NotificationService<bool>.Notify("Cardfx", true);
		}

		NotificationService<bool>.RemoveListener("UpdateWheelIcon", ItemAwardedHandler);
		mSpinId = null;
		// Zeroing the wait blanks the countdown until fresh spin data arrives.
		mTimeToNextSpin = 0;
		WheelGameManager.Instance.GetSpinData(false, SpinDataUpdateCallback);
		// The buttons come back two and a half seconds after the award is handled.
		mEnableTime = DateTime.Now + new TimeSpan((long)(2.5 * TimeSpan.TicksPerSecond));
	}

	private void SetSpeechText(string textKey, string soundKey)
	{
		int count = 0;
		// The localization holds a count of variants under textKey + "Count"; one variant is
		// picked at random for both text and voice.
		string countKey = Localization.Instance.Get(textKey + "Count");

		if (int.TryParse(countKey, out count))
		{
			// The integer overload's upper bound is exclusive, so a count of 4 yields 1 to 4;
			// index 3 gives "LOC_FreeSpin_3" and "DIAG_SPZ_Karma_Free_Spin3.mp3".
			int index = UnityEngine.Random.Range(1, count + 1);

			EventReceiver.TriggerEvent("SpeechText", Localization.Instance.Get(textKey + index));

			string name = string.Format(soundKey, index);
			AudioData audioData = new AudioData(name, SoundManager.VolumeSource.Dialogue);

			SoundManager.Instance.LoadAudioClip(name, LoadAudioClipHandler, audioData);
			EventReceiver.TriggerEvent("ShowSpeech", true);
		}
		else
		{
			Debugger.LogWarning("Missing or invalid count for message key " + textKey);
		}
	}

	private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
	{
		EventDelegate eventDelegate = new EventDelegate();

		// Buttons raise events named with a ": Click" suffix, for example "BuySpin: Click".
		eventDelegate.eventName = eventName + ": Click";
		eventDelegate.callback = eventHandler;
		EventReceiver.RegisterEvent(eventDelegate);
		mEventDelegates.Add(eventDelegate);
	}

	private void RemoveEventDelegates()
	{
		foreach (EventDelegate eventDelegate in mEventDelegates)
		{
			EventReceiver.UnregisterEvent(eventDelegate);
		}

		mEventDelegates.Clear();
	}
}
