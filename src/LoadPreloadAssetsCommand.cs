/*
 * Preloads the login asset list and then registers every clip in the full preloaded sound bundle
 * with SoundManager. A static flag makes the work happen once; later runs end at once until
 * CleanUp resets the flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Preloads the assets specified in the initial login call
/// and registers the preloaded sounds with the sound manager.
/// </summary>
public class LoadPreloadAssetsCommand : QueueableObject
{
	public LoadPreloadAssetsCommand()
	{
	}


    /// <summary>
    /// Shared by every instance, so a second command skips the work. It is set in OnAudioLoaded and
    /// cleared only by CleanUp.
    /// </summary>
    static bool loaded = false;

    public static void CleanUp()
    {
        loaded = false;
    }

    public override void Begin()
    {
        if (loaded)
        {
            End();
            return;
        }

        var assetMapPreload = new Dictionary<string, List<GSFAsset>>();
        assetMapPreload.Add("Preload_PrefabUnity3D", ClientManager.Instance.preloadList);


        // The asset map is loaded when either the prefab list or the audio clip list has entries.
        // Otherwise it goes straight to the sound bundle step.
        if (ClientManager.Instance.preloadList.Count > 0 || ClientManager.Instance.audioClipList.Count > 0)
        {
            AssetDownloadManager.LoadAssetMap(assetMapPreload, PreloadFinished, true);
        }
        else
        {
            PreloadFinished();
        }
    }

    private void OnAudioLoaded(string path, object obj, object param)
    {
        if (obj != null && obj is GameObject)
        {
            SetSounds(obj as GameObject);
        }

        // The bundle is unloaded after its clips are registered. loaded is set even when obj was
        // not a GameObject.
        DownloadManager.Instance.Unload(path, false);
	    loaded = true;
        this.End();
    }
	
	/// <summary>
	/// Sets the sounds. should only be called by Command
	/// </summary>
	/// <param name="sounds">Sounds.</param>
	public void SetSounds(GameObject sounds)
	{
		
		if(sounds != null)
		{
            // Each child is registered under its own name and is expected to carry an AudioSource.
            // Example: a child named "click" adds that AudioSource's clip as "click".
            for(int i= 0; i < sounds.transform.childCount ;i++)
			{
				GameObject child = sounds.transform.GetChild(i).gameObject;
				SoundManager.Instance.AddClip(child.name, child.GetComponent<AudioSource>().clip, child.name);
			}
		}

	}

    private void PreloadFinished()
    {
        DownloadManager.LoadAsset("PreloadedSoundsFull.unity3d", OnAudioLoaded, typeof(GameObject), null, true);
    }
}
