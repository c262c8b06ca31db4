/*
 * A queued step that shows the intro UI, applies audio settings, switches to the mini-game camera
 * and unloads the game's Prefab_Unity3D asset bundles. It then waits for the END_INTRO_GAME
 * trigger, clears the instructions layout and ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitForMinigame: QueueableObject
{
	private string mGameName;

	public WaitForMinigame(string gameName)
	{
		mGameName = gameName;
	}

	public override void Begin()
	{

		UIManager.Instance.SerializeFrom(PreloadIntroAssets.introUI);

		SoundManager.Instance.ApplyAudioSettings(false);

		GameObject miniGameCameraGO = GameObject.Find("_MiniGameCamera");
		CameraManager.Instance.RegisterCamera("_MiniGameCamera", miniGameCameraGO.GetComponent<Camera>());
		CameraManager.Instance.ActivateCamera("_MiniGameCamera");

		// unload game now
		Dictionary<string, List<GSFAsset>> assets = AssetCache.Instance.Find(MiniGameServiceManager.Instance.gamesList[mGameName].game.oid);
		foreach(GSFAsset asset in assets["Prefab_Unity3D"])
		{
			// Unload(false) frees the bundle's data but keeps objects already loaded from it.
			DownloadManager.resourceCache[asset.fullUrl].assetBundle.Unload(false);
		}

		// The listener is removed in EndMiniGame, so the step ends on the first trigger only.
		NotificationService<Collider>.AddListener(EndGameTrigger.END_INTRO_GAME, EndMiniGame);
	}

	private void EndMiniGame(Collider collider)
	{
		UIWidget instructions = UIManager.Instance.root.FindWidget("root uiwidget Intro_Instructions_Layout");
		if(instructions != null)
		{
			instructions.DestroyAllWidgets();
		}

		NotificationService<Collider>.RemoveListener(EndGameTrigger.END_INTRO_GAME, EndMiniGame);

		End();
	}
}
