using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script is to be added to a gameobject in any "Building" layout that has a script on the layout root transform for the Building.
/// </summary>
public class BuildingLoader : MonoBehaviour
{
    private BuildingManager.Building mBuilding = null;
    private string mSceneName = null;
    private string mPath = null;
    private GameObject mGo = null;
    private float mStartTime = 0f;
    private bool mProcessed = true;

    /// <summary>
    /// Loads one building, either from a scene or by copying go. When it finishes or is destroyed,
    /// it asks the BuildingManager for the next one.
    /// </summary>
    public void LoadBuilding(BuildingManager.Building building, string path, 
                             GameObject go)
    {
        
        mBuilding = building;
        mPath = path;
        mStartTime = Time.time;
        mProcessed = false;
        mGo = go;
        StartCoroutine(BuildingCoroutine());
    }

    private IEnumerator BuildingCoroutine()
    {
        GameObject obj = null;
        if (mGo == null)
        {
            string sceneName = mBuilding.completionAssets[mBuilding.completionAmount].resName;
            // The scene name is the asset name up to ".unity3d"; this throws if that is missing.
            mSceneName = sceneName.Substring(0, sceneName.IndexOf(".unity3d"));
            AsyncOperation op = Application.LoadLevelAdditiveAsync(mSceneName);
            yield return op;
            // The loaded scene's root object must have the same name as the scene.
            obj = GameObject.Find(mSceneName);         
        }
        else
        {
            obj = GameObject.Instantiate(mGo);
        }

        // Set before the checks, so OnDestroy does not start the next load a second time, even
        // when this load failed.
        mProcessed = true;

        if (obj == null)
        {
            Debug.LogWarning("WARNING: Building Object was mis-named or is missing! " + mSceneName);
            DownloadManager.Instance.Unload(mPath, true);
        }
        else if (mBuilding.buildingContainer == null)
        {
            Debug.LogWarning("WARNING: Building container is destroyed or missing!");
            DownloadManager.Instance.Unload(mPath, true);
        }
        else
        {
            // Paths are uncached before reparenting and cached again after, so they follow the new
            // place in the hierarchy.
            LDAnimation[] animations = obj.GetComponentsInChildren<LDAnimation>();
            if (animations != null)
            {
                for (int i = 0; i < animations.Length; ++i)
                {
                    animations[i].UncachePath();
                }
            }
        
			mBuilding.buildingModel = obj;

	        // parenting needs to occur in non-root game objects or object hierarchy will not be correctly culled because it is not in layer 32
			if (mBuilding.buildingModel != null && mBuilding.buildingModel.transform != null && mBuilding.buildingContainer != null && mBuilding.buildingContainer.transform != null)
			{
				mBuilding.buildingModel.transform.parent = mBuilding.buildingContainer.transform;
			}
			
			
	        // parent building model to the container and rename it
	        mBuilding.buildingModel.transform.parent = mBuilding.buildingContainer.transform;
	        obj.name = "Sub_" + mBuilding.buildingContainer.name;

            if (animations != null)
            {
                for (int i = 0; i < animations.Length; ++i)
                {
                    animations[i].CachePath();
                }
            }

            MultiplayerQuestTrigger[] triggers = mBuilding.buildingModel.GetComponentsInChildren<MultiplayerQuestTrigger>();
            if (triggers != null)
            {
                for (int i = 0; i < triggers.Length; ++i)
                {
                    triggers[i].UIEntities = mBuilding.UIEntities;
                }
            }

	        DownloadManager.Instance.Unload(mPath, false);
		}
        
        yield return new WaitForEndOfFrame();
        //wait 1 more frame to allow "Awake" functions to be called. (SpawnManager shop items on a different frame)
        yield return new WaitForEndOfFrame();
        
        mGo = null;
		Debugger.LogComment("\t" + mBuilding.completionAssets[mBuilding.completionAmount].resName + " Load Took " + (Time.time - mStartTime), Color.cyan);

        BuildingManager.Instance.StartFadeOut();

        if (mBuilding.last)
        {
            // Only after the last building: free unused assets and run GC once for the whole
            // batch.
            AsyncOperation unloadOp = Resources.UnloadUnusedAssets();
            yield return unloadOp;
            //wait 2 more frames like main AssetLoader 
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            GC.Collect();
        }

        BuildingManager.Instance.LoadNextBuilding();
        Destroy(this);
    }
    
    /// <summary>
    /// If this is destroyed before the load finishes, the queue still moves on.
    /// </summary>
    private void OnDestroy()
    {
        if (!mProcessed)
            BuildingManager.Instance.LoadNextBuilding();
    }
}
