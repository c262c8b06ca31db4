/*
 * Loads arrow prefabs by asset name through DownloadManager, instantiates each once, caches the
 * instance under that name and passes it to a callback. A cache hit answers synchronously with the
 * same instance. A miss stores the callback until OnLoadComplete, which gets the name back as its
 * param and uses it as the cache key and to find the callback. Clear destroys every cached
 * instance and drops pending callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowResource
{
    public const string DEFAULT_ARROW_PREFAB_NAME = @"Arrow.unity3d";
    public const string TREASURE_ARROW_PREFAB_NAME = "syst019_arrow.unity3d";
    public const string TREASURE_MAP_PREFAB_NAME = "syst019_map.unity3d";
    public const string TREASURE_SHOVEL_PREFAB_NAME = "syst019_shovel.unity3d";

    public delegate void OnFinishedLoading(GameObject obj);

    private Dictionary<string, GameObject> mArrowList = new Dictionary<string, GameObject>();
    private Dictionary<string, OnFinishedLoading> mPendingCallbacks = new Dictionary<string, OnFinishedLoading>();

    /// <summary>
    /// On a cache hit the callback passed in is invoked with the cached object.
    /// </summary>
    public void Load(string name, OnFinishedLoading callback)
    {
        if (mArrowList.ContainsKey(name))
        {
            GameObject res = null;
            mArrowList.TryGetValue(name, out res);
            if (null != callback)
            {
                callback(res);
            }
            return;
        }
        // One pending callback is kept per name.
        mPendingCallbacks[name] = callback;
        DownloadManager.LoadAsset(name, OnLoadComplete, typeof(GameObject), name, true);
    }
    
    void OnLoadComplete(string path, object gameObj, object param)
    {
        GameObject obj = GameObject.Instantiate(gameObj as GameObject);
        
        // The HintArrow on the copy is removed, so OnFinishedLoading1 finds none and adds a fresh
        // one.
        HintArrow script = obj.GetComponent<HintArrow>();
        GameObject.DestroyImmediate(script);

        obj.transform.localScale    = new Vector3(1, 1, 1);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;
        // The instance is reset to unit scale, no rotation and the origin, whatever the prefab's
        // own transform was.
        obj.transform.position      = Vector3.zero;
        
        string name = (string)param;
        // Add throws if the name is already cached, so one name must not complete twice before
        // Clear.
        mArrowList.Add(name, obj);
        obj.name += "Container";
        
        OnFinishedLoading pending = null;
        mPendingCallbacks.TryGetValue(name, out pending);
        // The callback is removed before it runs, so a later completion for this name finds no
        // callback to repeat.
        mPendingCallbacks.Remove(name);
        if (null != pending)
        {
            pending(obj);
        }
    }

    public void Clear()
    {
        foreach (KeyValuePair<string, GameObject> pair in mArrowList)
        {
            // The bool conversion is Unity's destroyed-object test, so instances already destroyed
            // elsewhere, such as the treasure map and shovel, are skipped.
            if ((bool)pair.Value)
            {
                GameObject go = pair.Value;
                // The second argument allows destroying assets as well as scene objects.
                Component.DestroyImmediate(go, true);
                go = null;
            }
        }
        mArrowList.Clear();
        mPendingCallbacks.Clear();
    }

}
