/*
 * Downloads every asset as a plain WWW request in a standalone build, keeping a Cache folder under
 * the working directory that the constructor creates. When caching is on and skipCache is set, it
 * first deletes the local file named after the URL.
 */
using System;
using System.IO;
using UnityEngine;

public class StandaloneCache : ICaching
{
    private bool useCaching;
    private String mFilePath = Directory.GetCurrentDirectory() + "\\Cache\\";

    public StandaloneCache(bool useCaching)
    {
        this.useCaching = useCaching;
		
		if(!Directory.Exists(mFilePath)) {
			Directory.CreateDirectory(mFilePath);
		}
    }

    public WWW LoadFromCacheOrDownload(String path, Type type, long expectedFileSize, bool skipCache) {
    	if(useCaching) {
			String filename = GetFilenameFromURL(path);
			String localPath = mFilePath + WWW.EscapeURL(filename);
			if(skipCache) {
				if(File.Exists(localPath)) {
					File.Delete(localPath);
				}
				return new WWW(path);
			} else {
				return new WWW(path);
			}
		} else {
			return new WWW(path);
		}
    }
    public void AddToCache(String path, WWW www) {
    }
    public void RemoveFromCache(String path) {
    }
    
    private String GetFilenameFromURL(String path) {
    	// Keeps the text after the last "get/", so ".../get/a.png" gives "a.png".
    	return path.Substring(path.LastIndexOf("get/") + 4);
    }

    private void CleanCache()
    {

    }
}
