/*
 * Small intro-scene helpers that each take a single string argument. One plays or stops a named
 * clip on a GameObject's AudioSource, one turns a particle system on or off, one hands scene
 * advance to IntroObjectController, and one downloads intro asset bundles one after another. The
 * music and particle handlers split their argument at the first '|' into a GameObject name and a
 * value. The preloader fills a queue from the site frame, then each download callback starts the
 * next, so only one bundle loads at a time.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MusController : MonoBehaviour 
{
	GameObject GO;

	public void CallMusic(string ObjectToAnimateAndAudio)
	{
		// A count of 2 splits only at the first '|': "Speaker|Theme%loop%" gives "Speaker" and
		// "Theme%loop%", and stripping the marker below leaves clip Theme with looping on.
		string[] tempStrings = ObjectToAnimateAndAudio.Split(new[]{"|"}, 2, System.StringSplitOptions.None);
		GO = GameObject.Find (tempStrings[0]);
		bool isLooping = false;

		if(tempStrings[1].Contains("%loop%")){
			isLooping = true;
			tempStrings[1] = tempStrings[1].Replace("%loop%", string.Empty);
		}

		if (GO != null){
			if(GO.GetComponent<AudioSource>() != null){
				AudioClip file = null;

				// The clip is matched by exact name against IntroMusicController's list; with no
				// match the source is stopped and its clip cleared.
				foreach(AudioClip a in IntroMusicController.Instance.audioSources)
				{
					if(a.name == tempStrings[1])
					{
						file = a;
						break;
					}
				}
				if(file == null && ObjectToAnimateAndAudio != string.Empty){
					GO.GetComponent<AudioSource>().Stop();
					GO.GetComponent<AudioSource>().clip = file;
				}
				else{
					GO.GetComponent<AudioSource>().loop = isLooping;
					GO.GetComponent<AudioSource>().clip = file;
					GO.GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	void StopMusic(string Object)
	{
		GO = GameObject.Find (Object);
		
		if (GO != null){
			if(GO.GetComponent<AudioSource>() != null){
				GO.GetComponent<AudioSource>().Stop();
			}
		}
	}
}

public class ParticleController : MonoBehaviour
{
	void SetParticles(string gameObjectStr)
	{
		string[] split = gameObjectStr.Split(new[]{"|"}, 2, System.StringSplitOptions.None);
		GameObject go = GameObject.Find(split[0]);
		if (go != null)
		{
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if (ps == null)
			{
				ps = go.GetComponentInChildren<ParticleSystem>();
			}
			// Any value other than "true", in any letter case, stops and disables emission.
			if (split[1].ToLower() == "true")
			{
				ps.enableEmission = true;
				ps.Play();
			}
			else
			{
				ps.Stop();
				ps.enableEmission = false;
			}
		}
	}
}

public class PreloadController : MonoBehaviour
{
	public Queue<string> preloadList = new Queue<string>();
	void Start ()
	{
		IntroServiceCallManager.Instance.GetSiteFrame(new IntroServiceCallManager.GetSiteFrameCallback(GetSiteFrameHandler));
	}
	
	void GetSiteFrameHandler(GSFSiteFrame siteFrame)
	{	
		if (siteFrame != null)
		{
			List<GSFAsset> aList = null;
			// Animation assets are queued before Scene assets, so they download first.
			if(siteFrame.assetMap.TryGetValue("Animation_Unity3D", out aList))
			{
				foreach (GSFAsset asset in aList)
				{
					Debugger.Log(asset.resName + " = " + asset.fullUrl, Color.blue);
					preloadList.Enqueue(asset.fullUrl);
				}
			}
			if(siteFrame.assetMap.TryGetValue("Scene_Unity3D", out aList))
			{
				foreach (GSFAsset asset in aList)
				{
					Debugger.Log(asset.resName + " = " + asset.fullUrl, Color.blue);
					preloadList.Enqueue(asset.fullUrl);
				}
			}
			// Passing nulls starts the chain; with an empty queue nothing is loaded.
			IntroFileLoaded(null, null, null);
		}
	}
	
	void IntroFileLoaded(string path, object obj, object param)
	{
		if(preloadList.Count>0)
		{
			// This method is also the load callback, so each finished download dequeues and starts
			// the next URL.
			DownloadManager.LoadAsset(preloadList.Dequeue(), new DownloadManager.LoadAssetCallback(IntroFileLoaded), typeof(AssetBundle), null, false);
		}
	}
}

public class SceneController : MonoBehaviour
{
	void GoToNextScene()
	{
		IntroObjectController.Instance.ActivateNextObject();
	}
}
