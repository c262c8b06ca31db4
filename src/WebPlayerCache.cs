using System;
using UnityEngine;

public class WebPlayerCache : ICaching
{
    bool mIsAuthorized = false;
    bool mUseCaching = false;

    public WebPlayerCache(bool useCaching, bool authorize)
    {
        mUseCaching = useCaching;

        if (authorize)
        {
            Debug.Log(((GameSettings.GetUnityCacheKey() != null) && (GameSettings.GetUnityCacheKey().Length > 0)) ? "Unity Cache Key provided" : "Unity Cache Key not provided");
            Debugger.LogComment("UnityCaching " + GameSettings.GetUnityCacheDomain());
            // The third argument is the cache size in bytes, here 2 GiB.
            if (Caching.Authorize("AmazingWorld", GameSettings.GetUnityCacheDomain(), 2147483648L, GameSettings.GetUnityCacheKey()))
            {
                Debug.Log("Caching authorization was successful.");
                mIsAuthorized = true;
            }
            else
            {
                Debug.LogWarning("Caching authorization failed. Using shared cache.");
            }
        }
        else
        {
            Debug.Log("Authorization not enabled. Using shared cache.");
        }
    }

    public bool Authorized
    {
        get { return mIsAuthorized; }
    }

    public WWW LoadFromCacheOrDownload(String path, Type type, long fileSize, bool skipCache)
    {
        if (mUseCaching)
        {
            if (skipCache || (type == typeof(TreeNode) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(WWW)))
            {
                return new WWW(path);
            }
            else
            {
                return WWW.LoadFromCacheOrDownload(path, 0);
            }
        }
        else
        {
            return new WWW(path);
        }
    }

	public void AddToCache(String path, WWW www) {}
    public void RemoveFromCache(String path) {}
}
