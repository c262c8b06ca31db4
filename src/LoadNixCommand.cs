/*
 * Loads the Nix setup in a fixed chain. A configuration file is read first: Nix objects are
 * requested, game Nix names and parameters go to NixManager, and the command waits for every Nix
 * object to finish loading. It then loads each animation listed in NixManager.animationAssets.
 * When those are done it requests spawn points, sounds, game spawn points and the game light, and
 * ends without waiting for them. Countdown fields track the loads that are still outstanding, and
 * the step that brings a count to zero moves the chain on.
 */
using UnityEngine;

/// <summary>
/// Load Nix game objects, spawn points and animations
/// </summary>
public class LoadNixCommand : QueueableObject
{
	/// <summary>
	/// Counts Nix object loads that are still outstanding. Each callback decrements it, and so does
	/// each request that fails. The decrement that reaches zero starts the animation step.
	/// </summary>
	private int mNixCount;
	/// <summary>
	/// Counts outstanding animation loads in the same way. Reaching zero loads spawn points and
	/// ends the command.
	/// </summary>
	private int mAnimationsCount;
	private string mSpawnPointsFile;

	public LoadNixCommand(string nixScnFile)
	{
		mSpawnPointsFile = nixScnFile;
	}

	public override void Begin()
	{
		// NixManager is cleared before this run adds any Nix, game Nix, parameters or animations.
		NixManager.Instance.Clear();
		
		// Without a spawn points file nothing is loaded at all, and the command ends at once.
		if (mSpawnPointsFile != null)
		{
			if (!DownloadManager.LoadAsset("NixConfig.txt", OnNixConfigLoaded, typeof(TreeNode)))
			{
				Debug.LogError("Nix configuration file loading failed");
				End();
			}
		}
		else
		{
			End();
		}
	}

	private void OnNixConfigLoaded(string path, object obj, object param)
	{
		mNixCount = 0;
		int nixRequested = 0;
		
		if (obj != null && obj is TreeNode && ((TreeNode)obj).children != null)
		{
			foreach (TreeNode children in ((TreeNode)obj).children)
			{
				if (children.TagIs("Nix") && children.children != null)
				{
					// mNixCount counts down as loads finish, while nixRequested keeps the total so
					// the code can tell afterwards whether any load was started. Example: a Nix
					// group with 3 entries where one request fails gives 3 → 2, and the two
					// callbacks then bring it to 0, which starts the animations.
					mNixCount += children.children.Count;
					nixRequested += children.children.Count;
					foreach (TreeNode node in children.children)
					{
						// A failed request is logged and still decremented, so the count can
						// still reach zero and the chain goes on.
						if (!DownloadManager.LoadAsset(node.AsString(), -1, OnNixLoaded, typeof(GameObject), null, false))
						{
							Debug.LogError("Nix game object " + node.AsString() + " loading failed");
							if (--mNixCount == 0)
							{
								LoadNixAnimations();
							}
						}
					}
				}
				else if (children.TagIs("GameNix") && children.children != null) // gathering Nix to show in minigame
				{
					foreach (TreeNode node in children.children)
					{
						NixManager.Instance.AddGameNix(node.AsString());
					}
				}
				else if (children.TagIs("Parameters"))	// get spec data about nix game
				{
					NixManager.Instance.SetParameters(children);
				}
			}
			
			// If no Nix entry was requested, no callback will ever drive the chain. The command
			// ends here, so animations and spawn points are not loaded.
			if (nixRequested == 0)
			{
				End();
			}
		}
		else
		{
			Debug.LogError("Nix configuration file invalid");
			End();
		}
	}

	private void OnNixLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			NixManager.Instance.AddNix(obj as GameObject);
		}
		else
		{
			Debug.LogError("Nix game object invalid");
		}
		
		if (--mNixCount == 0)
		{
			LoadNixAnimations();
		}
	}

	private void LoadNixAnimations()
	{
		// The count is set before any request is made. This keeps the countdown from reaching zero
		// early while requests are still being issued.
		mAnimationsCount = NixManager.Instance.animationAssets.Count;
		
		// With no animations, spawn points are loaded and the command ends here.
		if (mAnimationsCount == 0)
		{
			LoadSpawnPoints();
			End();
			return;
		}
		
		foreach (GSFAsset asset in NixManager.Instance.animationAssets)
		{
			// resName is passed as the callback param so OnAnimationLoaded can register the clip
			// under that name.
			if (!DownloadManager.LoadAsset(asset, OnAnimationLoaded, typeof(GameObject), asset.resName, false, false, true, null, null))
			{
				Debug.LogError("Nix animation " + asset.resName + " loading failed");
				if (--mAnimationsCount == 0)
				{
					LoadSpawnPoints();
					End();
				}
			}
		}
	}

	private void OnAnimationLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			// The param is the asset's resName, passed in when the load was requested.
			NixManager.Instance.AddNixAnimation(obj as GameObject, (string)param);
		}
		else
		{
			Debug.LogError("Nix animation game object invalid");
		}
		
		if (--mAnimationsCount == 0)
		{	
			LoadSpawnPoints();
			End();
		}
	}

	/// <summary>
	/// Several loads are started here and the method returns without waiting. Callers invoke End
	/// straight afterwards, so these callbacks can run after the command has ended.
	/// </summary>
	private void LoadSpawnPoints()
	{	//LOADING SPAWNPOINTS
		//there are spawnpoints, load them
		if (mSpawnPointsFile != null)
		{

			if (!DownloadManager.LoadAsset(mSpawnPointsFile, OnNixSpawnPointsLoaded, typeof(GameObject), null, false))
			{
				Debug.LogError("Nix spawn points loading failed");
			}
		}
		// no spawn points
		else
		{
			NixManager.Instance.SetSpawnPoints(null);
		}

		// load sounds once
		if(!NixManager.Instance.bSoundAdded) {
			// bSoundAdded is set only after sounds load successfully, so a failed load is
			// requested again on a later run.
			DownloadManager.LoadAsset("nixsounds.unity3d", -1, OnNixSoundsLoaded);
		}

		// load spawnpoint group list for gaming 
		DownloadManager.LoadAsset("ScreenNixSpawnpoints.unity3d", -1, OnGameNixSpawnPointsLoaded, typeof(GameObject), null, false);
		DownloadManager.LoadAsset("ScreenNixLight.unity3d", -1, OnGameNixLightLoaded, typeof(GameObject), null, false);
	}

	private void OnNixSpawnPointsLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			NixManager.Instance.SetSpawnPoints(obj as GameObject);
		}
		else
		{
			Debug.LogError("Nix spawn points invalid");
		}
	}

	private void OnNixSoundsLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			NixManager.Instance.SetSounds(obj as GameObject);
			// This marks sounds as loaded for later runs of the command.
			NixManager.Instance.bSoundAdded = true;
		}
		else
		{
			Debug.LogError("Nix sounds invalid");
		}
	}
	
	private void OnGameNixSpawnPointsLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			// get spawnpoint and add it to GameObject list.
			NixManager.Instance.SetGameSpawnPoints(obj as GameObject);
		}
		else
		{
			Debug.LogError("Game Nix spawn points invalid");
		}
	}

	private void OnGameNixLightLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			// get Nix Light and add it to GameObject list.
			NixManager.Instance.gameLight = obj as GameObject;
		}
		else
		{
			Debug.LogError("Game Nix light invalid");
		}
	}
}
