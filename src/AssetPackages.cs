using UnityEngine;
using System.Collections.Generic;

public class AssetPackages : BaseCommunicationManager
{
	#region Instance
	public AssetPackages() {}
	public static readonly AssetPackages Instance = new AssetPackages();
	#endregion

	#region Public Methods
	/// <summary>
	/// This contains all the packages we want to download and use.
	/// </summary>
  public List<GSFAssetPackage> packages;

	/// <summary>
	/// A prefix used to look for items to destory.
	/// </summary>
	public string prefix = "maze.ruled.";

	// Contains oid and packages for fast lookup
	private Dictionary<GSFOID, GSFAssetPackage> packageDictionary = new Dictionary<GSFOID, GSFAssetPackage>();
	/// <summary>
	/// Updates the asset packages.
	/// Right now this function is getting all the unlocked items from the server.
	/// </summary>
	public void UpdateAssetPackages()
	{
		// Does nothing until packages is assigned; the dictionary is rebuilt from scratch on each
		// call.
		if (packages != null)
		{
			packageDictionary.Clear();

			List<GSFOID> keys = new List<GSFOID>();

			// Fill the dictionary and list of oids
			foreach (GSFAssetPackage package in packages)
			{
				// Duplicate oids are still sent in the request, but only the first package with
				// that oid is kept for lookup.
				keys.Add(package.oid);

				if (!packageDictionary.ContainsKey(package.oid))
					packageDictionary.Add(package.oid, package);
			}

			// Asynchronously call
			GetRuleInfoList(keys, true, GetRuleInfoListHandle);
		}
	}

	/// <summary>
	/// Gets the rule info list asynchronously.
	/// </summary>
	/// <param name="oids">List of oids looking to download</param>
	/// <param name="detail">Sets to detailed or not</param>
	/// <param name="callback">Callback after function has return from server</param>
  public void GetRuleInfoList (List<GSFOID> oids, bool detail, GSFSession.CallResponseHandler callback)
  {
    UserServiceCall((int)GSFService.Services.GSFGETRULEINFOLIST, new GSFGetRuleInfoListSvc.GSFRequest(oids, detail), callback, ErrorHandler);
  }
  #endregion
    
  #region Service Response Handlers

	/// <summary>
	/// Handles the loading of assets that are unlocked on the server and supposed to be unlocked locally
	/// This also handles the removal of unlocked assets that aren't supposed to be unlocked locally
	/// </summary>
	/// <param name="session">Current User session</param>
	/// <param name="response">Response from the server</param>
	/// <param name="request">Request to the server</param>
	/// <param name="viewContext">view context</param>
  void GetRuleInfoListHandle (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
  {
    GSFGetRuleInfoListSvc.GSFResponse r = (GSFGetRuleInfoListSvc.GSFResponse)response.Body;
    // Only the first "Unlocked" key of each rule is used.
    foreach (GSFRuleProperty p in r.properties)
    {
      foreach (KeyValuePair<string, string> pair in p.properties)
      {
        if (pair.Key == "Unlocked")
        {
			// A value bool.TryParse can't parse sets unlocked to false, so the asset is treated as
			// locked.
			bool unlocked = true;
			bool.TryParse(pair.Value, out unlocked);

			UpdateAsset(p, unlocked);
			break;
        }
      }
    }
  }
  #endregion

  #region Private Functions

	/// <summary>
	/// Updates the downloaded assets.
	/// The download manager keeps track of which items are being downloaded.
	/// This means every returned asset might be from the LoadMazeCommand or the EditMenu (where unlocked items are downloaded).
	/// If the returned asset was from the LoadMazeCommand, the download manager handles setting the asset that was returned.
	/// If the asset was downloaded because of editor menu unlocks, we look it up in the package dictionary to make sure that it is valid.
	/// Once it is valid, it will call the LoadMazeCommand to load the item, since it is already on the device.
	/// </summary>
	/// <param name="ruleProperty">Rule property.</param>
	/// <param name="unlocked">If set to <c>true</c> unlocked.</param>
	void UpdateAsset(GSFRuleProperty ruleProperty, bool unlocked)
	{
		// Rules whose ID is not in the current package list are ignored.
		if (packageDictionary.ContainsKey(ruleProperty.ID))
		{
			GSFAssetPackage pkg = packageDictionary[ruleProperty.ID];

			if (pkg.assetMap.ContainsKey("Prefab_Unity3D"))
			{
				foreach (GSFAsset asset in pkg.assetMap["Prefab_Unity3D"])
				{
					string lookFor = "";
					
					// Set base name
					lookFor = AssetPackages.Instance.prefix + asset.oid.ToLong();
					
					GameObject go = GameObject.Find(lookFor);
					// Locked assets present in the scene are destroyed; unlocked ones absent are
					// loaded; otherwise nothing changes, so repeated updates don't duplicate
					// objects.
					if (go != null && !unlocked)
					{
						GameObject.Destroy(go);
					}
					else if (go == null && unlocked)
					{
						DownloadManager.LoadAsset(asset, LoadMazeCommand.ContainerMapLoaded, typeof(GameObject), asset, true, false);
					}
				}
			}
		}
	}
  #endregion
}
