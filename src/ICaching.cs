/*
 * Contract for fetching WWW downloads through a path-keyed cache.
 */
using System;
using UnityEngine;

public interface ICaching
{
	WWW LoadFromCacheOrDownload(string path, Type type, long fileSize, bool skipCache);
	
	void AddToCache (string path, WWW www);
	
	void RemoveFromCache (string path);
}
