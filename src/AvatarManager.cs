/*
 * Keeps the player's list of avatars and a cache of their loaded assets, grouped in pages of four
 * by list index. A range request creates a CacheHelper, which starts an AvatarAssetsLoader for
 * each avatar on every uncached page. Once each of those pages is stored in the cache under its
 * page number, the helper builds the result list and calls the caller's callback. An index that
 * falls inside a cached page with too few entries is loaded again on its own through a
 * second-chance path, which appends it to its page. Loaded avatar objects are deactivated, kept
 * across scene loads and parented under a shared "_List_Of_Avatars" object, which CleanUp and
 * ClearUnusedAvatars tear down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager for user's avatars.
/// </summary>
public class AvatarManager : BaseCommunicationManager
{
	/// <summary>
	/// Receives the assets found for a requested index range, together with the opaque param the
	/// caller passed in.
	/// </summary>
	public delegate void LoadAvatarAssetsListCallback(List <AvatarAssets> avatarsAssetList, object param);

	// Delegate for duplicated avatar.
	public delegate void DuplicateAvatarCallback(GameObject avatarObj);
	
	// The game object containing Object for the base avatar (including the skeleton and the animation)
	public GameObject baseAvatarObject;
	/// <summary>
	/// After every OnDataAvailable, the RadialMenuPosition on this object, if it has one, is
	/// repositioned.
	/// </summary>
	public GameObject activeAvatarObject;
	public TreeNode globalEmotes;
    public Dictionary<string, GSFAsset > globalAnimationUrls = new Dictionary<string, GSFAsset>();//for unequip
	
	// Coroutine and its parameter to execute when GetAvatarAssets is called.
	private LoadAvatarAssetsListCallback mGetAvatarAssetsCallback;
	private object mGetAvatarAssetParam;
	
	//******** Constant strings ***********
	public string baseAvatarURL;
	public const string baseAvatarFileName = "Player_Base.unity3d";

	/// <summary>
	/// Index i lives on page i / 4 at slot i % 4; for example, index 9 is page 2, slot 1.
	/// </summary>
	private const int mPageSize = 4;
	private const int START_NUM = 0;
	private const int MAX_NUM = -1;

    /// <summary>
    /// The order of this list defines the indices the page cache uses. It is null until the first
    /// AddAvatar and again after CleanUp.
    /// </summary>
    public List<GSFPlayerAvatar> GSFPlayerAvatars;

	private DuplicateAvatarCallback mDuplicatedAvatarCallback;

	/**********************  Public Properties  **********************/
	public SortedDictionary<int, List<AvatarAssets>> avatarAssetsCache
	{
		// Returns the live dictionary that CacheHelper and its page loaders write into.
		get { return mAvatarAssetsCache; }
	}
	
	public int NumPlayerAvatars
	{
		get
		{
			// Before any avatar has been added, this logs a warning and reports 0 rather than
			// failing.
			if (GSFPlayerAvatars == null)
			{
				Debugger.LogWarning("List of player's avatars is not retrieved yet.");
				return 0;
			}
			
			return GSFPlayerAvatars.Count;
		}
	}
	
	/// <summary>
	/// Only one duplicate callback is stored, so a second call made before the first finishes
	/// replaces it.
	/// </summary>
	public void DuplicateCurrentAvatar(Vector3 position, DuplicateAvatarCallback callback)
	{
		mDuplicatedAvatarCallback = callback;
		
		int gsfPlayerAvatarIndex = FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
		
		// Start and end are the same index, so this asks for one avatar. A failed lookup (-1)
		// produces an empty list at once, which DuplicateCallback then logs. The position travels
		// boxed in param.
		GetAvatarAssetsInRange(DuplicateCallback, gsfPlayerAvatarIndex, gsfPlayerAvatarIndex, position);
	}

	private void DuplicateCallback(List<AvatarAssets> avatarsAssetList, object param)
	{
		if (avatarsAssetList.Count < 1)
		{
			Debugger.LogWarning("DuplicateCurrentAvatar failed");
			return;
		}

		Vector3 position = (Vector3)param;
		// The copy takes its rotation from the cached avatar.
		GameObject newAvatarObj = UnityEngine.Object.Instantiate(avatarsAssetList[0].avatarGameObj, position, avatarsAssetList[0].avatarGameObj.transform.rotation);
		
		if (mDuplicatedAvatarCallback != null)
		{
			mDuplicatedAvatarCallback(newAvatarObj);
		}
	}

	public void DuplicateCurrAvatarWithinView(int numDuplicates)
	{
		int gsfPlayerAvatarIndex = FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
		
		// The duplicate count is boxed into param and unboxed in the callback.
		GetAvatarAssetsInRange(DuplicateCurrAvatarWithinViewCallback,
					gsfPlayerAvatarIndex, gsfPlayerAvatarIndex, numDuplicates);		
	}

	private void DuplicateCurrAvatarWithinViewCallback(List<AvatarAssets> avatarsAssetList, object param)
	{
		if (avatarsAssetList.Count < 1)
		{
			Debugger.LogWarning("DuplicateCurrAvatarWithinView failed");
			return;
		}

        int numDuplicates = (int)param;

        Vector3 position = PlayerController.Instance.gameObject.transform.position;
        Vector3 newPosition = new Vector3( position.x, position.y, position.z);
        for (int i = 0; i < numDuplicates; i++)
        {
            // Copies are lined up behind the player along z, 2 units apart: for 3 copies, z, z-2
            // and z-4. The first copy sits exactly at the player's position.
            newPosition.z = position.z - (i * 2);


            GameObject newAvatarObj = UnityEngine.Object.Instantiate(avatarsAssetList[0].avatarGameObj, newPosition, avatarsAssetList[0].avatarGameObj.transform.rotation);
            // Each copy is expected to carry a CharacterAnimations component.
            Animation animObject = newAvatarObj.GetComponent<CharacterAnimations>().animationObject;
            animObject.Play("danceSwim001");
        }
	}
	
	// Can be called if OutOfMemory
	public void CleanUp()
	{
		if (GSFPlayerAvatars != null)
		{
			// After this, FindGSFPlayerAvatarIndex returns -1 and NumPlayerAvatars returns 0 until
			// avatars are added again.
			GSFPlayerAvatars.Clear();
			GSFPlayerAvatars = null;
		}
		
		if (mCacheRequests != null)
		{
			mCacheRequests.Clear();
		}
		
		if (mAvatarAssetsCache != null)
		{
			foreach (KeyValuePair<int, List <AvatarAssets>> cacheRequest in mAvatarAssetsCache)
			{
				foreach (AvatarAssets avAssets in cacheRequest.Value)
				{
					// Each cached AvatarAssets is destroyed before the page dictionary is emptied.
					avAssets.Destroy();
				}
			}
			
			mAvatarAssetsCache.Clear();
		}
		
		// Destroying the shared parent also destroys every cached avatar GameObject parented under
		// it.
		GameObject avListObj = GameObject.Find("_List_Of_Avatars");
		
		if (avListObj != null)
		{
			UnityEngine.Object.Destroy(avListObj);
		}

		if (globalEmotes != null)
		{
			globalEmotes = null;
		}
	}
	
	// Called when user left this scene
	public void ClearUnusedAvatars()
	{
		// Only the cache page that holds the active avatar is kept. Nothing happens if the active
		// avatar is not in the list.
		int gsfPlayerAvatarIndex = FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
		
		if ((mAvatarAssetsCache != null) && (gsfPlayerAvatarIndex >= 0))
		{
			int pageNumber = gsfPlayerAvatarIndex / mPageSize;
			int bottomPage = Math.Max(pageNumber, 0);
			// Because the index is at least 0 and below Count, both bounds equal pageNumber. With
			// 10 avatars and active index 5, only page 1 survives, and pages 0 and 2 are freed.
			int topPage = Math.Min(pageNumber, GSFPlayerAvatars.Count / mPageSize);
			List<int> itemsToRemove = new List<int>();
			
			foreach (KeyValuePair<int, List <AvatarAssets>> cacheRequest in mAvatarAssetsCache)
			{
				if (cacheRequest.Key < bottomPage || cacheRequest.Key > topPage)
				{
					// Object.Destroy all the Avatars that takes up memory, besides the one the user is using.
				    foreach (AvatarAssets avAssets in cacheRequest.Value)
				    {
				        avAssets.Destroy();
				        UnityEngine.Object.Destroy(avAssets.avatarGameObj);
				    }
					
					// Keys are collected first and removed after the loop, because removing from a
					// SortedDictionary while enumerating it throws.
					itemsToRemove.Add(cacheRequest.Key);
				}
			}
			
			// Removes cached items that are out of bound in mAvatarAssetsCache array.
			foreach (int index in itemsToRemove)
			{
				mAvatarAssetsCache.Remove(index);
			}
		}
	}
	
	/**********************  Public Methods  **********************/
	public void AddAvatar(GSFPlayerAvatar playerAvatar, LoadAvatarAssetsListCallback callback = null)
	{
		if (playerAvatar == null)
		{
			return;
		}
		
		if (GSFPlayerAvatars == null)
		{
			GSFPlayerAvatars = new List<GSFPlayerAvatar>();
		}
		
		// The new avatar gets index Count-1. The list does not check for duplicates, so adding the
		// same avatar twice gives it two indices.
		GSFPlayerAvatars.Add(playerAvatar);
	}
	
	// Return the index of the GSFPlayerAvatar in the list; -1 if not found.
	public int FindGSFPlayerAvatarIndex(GSFOID oid)
	{
		if (GSFPlayerAvatars == null)
		{
			Debug.LogWarning("The list of player avatars is not loaded yet. Call LoadAvatarsCommand first if needed.");
			return -1;
		}
		
		for (int index = 0; index < GSFPlayerAvatars.Count; index++)
		{
			GSFPlayerAvatar player = GSFPlayerAvatars[index];
			
			// Avatars are matched by their numeric oid value, not by reference, and the first
			// match wins.
			if (player.oid.ToLong() == oid.ToLong())
			{
				return index;
			}
		}
		
		return -1;
	}
	
	//The number of avatars loaded here is currently defined by mPageSize.  If more are requested than currently loaded then more will be loaded in the background.
	//Defaults to RaycastLayer.Avatar
	public void GetAvatarAssetsInRange(LoadAvatarAssetsListCallback callback, int startIndex, int endIndex, object param = null)
	{
		// This overload places the loaded avatars on RaycastLayer.Avatar.
		GetAvatarAssetsInRange(callback, startIndex, endIndex, RaycastLayer.Avatar, param);
	}
		
	public void GetAvatarAssetsInRange(LoadAvatarAssetsListCallback callback, int startIndex, int endIndex, int layer, object param)
	{
		// A negative start (such as -1 from a failed lookup) or a reversed range returns an empty
		// list synchronously. Here the callback is invoked without a null check.
		if (startIndex < 0 || startIndex > endIndex)
		{
			callback(new List <AvatarAssets>(), param);
			return;
		}		
			
		// The helper is registered so CleanUp can drop it. Help may finish and call back before
		// this method returns when every page is already cached. An end index past the list is
		// allowed, because OnDataAvailable skips indices beyond Count.
		CacheHelper helper = new CacheHelper(callback, startIndex, endIndex, layer, param, mCacheRequests);
		mCacheRequests.Add(helper);
		helper.Help();
	}
	
	public void LoadAvatarAssets(GSFPlayerAvatar playerAvatar, LoadAvatarAssetsListCallback callback, object param = null)
	{
		if (playerAvatar == null)
		{
			return;
		}
		
		int gsfPlayerAvatarIndex = FindGSFPlayerAvatarIndex(playerAvatar.oid);
		
		// An avatar that is not in the list gives -1 and therefore an empty result.
		GetAvatarAssetsInRange(callback, gsfPlayerAvatarIndex, gsfPlayerAvatarIndex, param);
	}		
		
	public List <AvatarAssets> GetAllLoadedAvatars()
	{
		List <AvatarAssets> loadedAssets = new List <AvatarAssets>();

		// SortedDictionary enumerates in key order, so avatars come out page by page in ascending
		// order.
		foreach (KeyValuePair<int, List<AvatarAssets>> pair in mAvatarAssetsCache)
		{
			loadedAssets.AddRange(pair.Value);
		}
		
		return loadedAssets;
	}
			
	public AvatarAssets GetCurrentAvatarAsset()
	{
		int gsfPlayerAvatarIndex = AvatarManager.Instance.FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
	
		if (gsfPlayerAvatarIndex == -1)
		{
			return null;
		}
		
		// For example, index 6 maps to page 1, slot 2.
		int pageNumber = gsfPlayerAvatarIndex / mPageSize;
		int index = gsfPlayerAvatarIndex % mPageSize;
		
		List <AvatarAssets> loadedAssets;
		
		// Returns null if the page is not cached or holds too few entries.
		if (mAvatarAssetsCache.TryGetValue(pageNumber, out loadedAssets) && (loadedAssets.Count > index))
		{
			return loadedAssets[index];
		}
		
		return null;
	}

	public static Transform FindTransformInChildren(Transform current, string match)
	{
		// This is a depth-first, pre-order search that checks the node itself before its children
		// and returns the first name match, or null if there is none.
		if (current.name == match)  
    	{
        	return current;
		}
	
	    for (int i = 0; i < current.GetChildCount(); ++i)
	    {
			Transform t = FindTransformInChildren(current.GetChild(i), match);
			
	        if (t != null)
	        {
	            return t;
	        }
	    }
	
    	return null;
	}

	
	// Call to update the Active Avatar on the server to the passed one
	// Call back returns updated GSFPlayer
	public void UpdateAvatar(GSFSession.CallResponseHandler Callback, GSFOID gsfPlayerAvatarOID)
	{
		GSFUpdatePlayerActiveAvatarSvc.GSFRequest request = new GSFUpdatePlayerActiveAvatarSvc.GSFRequest( gsfPlayerAvatarOID );
		// Failures go to the inherited ErrorHandler, not to a handler the caller supplies.
		UserServiceCall( GSFUserMessageTypes.UPDATE_PLAYER_ACTIVE_AVATAR, request, 
                        Callback, 
                        ErrorHandler);
	}

	public void LoadGSFPlayerAvatars(GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
	{
		// startIndex = 0, endIndex = -1 to retrieve all the avatars
		GSFGetAvatarsSvc.GSFRequest request = new GSFGetAvatarsSvc.GSFRequest(START_NUM, MAX_NUM, null);
		
                UserServiceCall(GSFUserMessageTypes.GET_AVATARS, request, 
                        onSuccess, 
                        onFail);
	}

	private class RangeParam
	{
		public int startIndex;
		public int endIndex;
		
		public RangeParam(int start, int end)
		{
			startIndex = start;
			endIndex = end;
		}
	}

	/// <summary>
	/// Tracks one range request from the start of page loading until its single callback to the
	/// caller.
	/// </summary>
	private class CacheHelper
	{
		public CacheHelper(LoadAvatarAssetsListCallback callback, int startIndex, int endIndex, int layer, object param, List<CacheHelper> owner)
		{
			mCallback = callback;
			mParam = param;
			mStartIndex = startIndex;
			mEndIndex = endIndex;
			mLayer = layer;
			mOwner = owner;

			// Integer division gives the page span; for example, indices 3..9 cover pages 0 to 2.
			mStartPage = startIndex / mPageSize;
			mEndPage = endIndex / mPageSize;
		}
		
		private LoadAvatarAssetsListCallback mCallback;
		private object mParam;
		private int mStartIndex;
		private int mEndIndex;
		private int mStartPage;
		private int mEndPage;
		private int mLayer;
		/// <summary>
		/// mMisses counts uncached pages whose loads were started, and mRecovered counts pages that
		/// have reported back. The result is built when the two match.
		/// </summary>
		private int mMisses = 0;
		private int mRecovered = 0;
		private List<CacheHelper> mOwner;
		
		private void PageLoaded(AvatarAssetsLoaderParam pageDetails)
		{
			if ( pageDetails != null )
			{
				// The page list is already stored in the cache, so clearing these links only drops
				// this object's references to it.
				pageDetails.parent = null;
				pageDetails.avatarAssetsList = null;
			}
			
			mRecovered++;
			
			if(mRecovered >= mMisses)
			{
				OnDataAvailable();
			}
		}
		
		public void OnDataAvailable()
		{
			List<AvatarAssets> returnList
                = new List<AvatarAssets>(mEndIndex - mStartIndex + 1);
			List<int> itemsThatDidNotLoad
                = new List<int>(mEndIndex - mStartIndex + 1);
			
			int cachedKey = mStartIndex / mPageSize;
			// If the first page is not cached, an empty result is delivered at once.
			if(!AvatarManager.Instance.avatarAssetsCache.ContainsKey( cachedKey ))
			{
				mOwner.Remove(this);
				if (mCallback != null)
				{
					mCallback(returnList, mParam);
				}
				return;
			}
			
			List<AvatarAssets> pageToUse = (AvatarManager.Instance.avatarAssetsCache[cachedKey]);

			for (int i = mStartIndex; i <= mEndIndex; i++)
			{
				// When the range crosses into another page, the helper switches to that page's
				// list. Indices on uncached pages are skipped entirely.
				int thisKey = i / mPageSize;
				if(thisKey != cachedKey)
				{
					if(AvatarManager.Instance.avatarAssetsCache.ContainsKey(thisKey))//prepare for the next time around
					{
						pageToUse = (AvatarManager.Instance.avatarAssetsCache[thisKey]);
						cachedKey = thisKey;
					}
					else
					{
						continue;
					}
				}

				// This is the slot inside the current page; for example, i=9 on page 2 gives slot
				// 1.
				int cachedIndex = i - (cachedKey * mPageSize);

                // There are three cases. A present entry is returned. An index inside the avatar
                // list but missing from its page is queued for reloading. An index past the end of
                // the list is ignored.
                if (pageToUse.Count > cachedIndex)
                {
                    returnList.Add(pageToUse[cachedIndex]);
                }
                else if (i < AvatarManager.Instance.GSFPlayerAvatars.Count)//trap for where avatars are still loading
                {
                    itemsThatDidNotLoad.Add(i);
                }
                else // value is valid but is out of range at the end
                {
                    continue;
                }
            }

            if (itemsThatDidNotLoad.Count > 0)
            {
                // The partly filled returnList is shared with the reloads, which append in
                // completion order, so the final list need not be sorted by index.
                SecondChanceParam param = new SecondChanceParam(returnList, itemsThatDidNotLoad.Count);
                foreach (int avatarToLoad in itemsThatDidNotLoad)
                {
                    GSFPlayerAvatar avatar = AvatarManager.Instance.GSFPlayerAvatars[avatarToLoad];
                    AvatarAssetsLoader avatarLoader = new AvatarAssetsLoader();

                    avatarLoader.layer = mLayer;
                    // Each assembly spot is offset by 10 units per index at height 1000; index 3,
                    // for example, assembles at (30, 1000, 0).
                    avatarLoader.assembleLocation = new Vector3((10 * avatarToLoad), 1000, 0);
                    avatarLoader.avatarAssets.index = avatarToLoad;

                    avatarLoader.LoadAvatar(avatar, SecondChanceCallback, param);
                }
            }
            else
            {
                mOwner.Remove(this);
                if (mCallback != null)
                {
                    mCallback(returnList, mParam);
                }
            }

            // This runs on both paths, even while second-chance loads are still pending.
            GameObject activeAvatarObj = AvatarManager.Instance.activeAvatarObject;
            if (activeAvatarObj)
            {
                RadialMenuPosition menu = activeAvatarObj.GetComponent<RadialMenuPosition>();
                if (menu)
                {
                    menu.UpdateRadialMenuPosition();
                }
            }
		}

		public void Help()
		{
			// If the avatar list or the cache is null, no page is loaded, mMisses stays 0, and
			// OnDataAvailable runs at once.
			if (AvatarManager.Instance.GSFPlayerAvatars != null &&
				AvatarManager.Instance.avatarAssetsCache != null)
			{
				for (int pageNum = mStartPage; pageNum <= mEndPage; pageNum++)
				{
					if (!AvatarManager.Instance.avatarAssetsCache.ContainsKey(pageNum))
					{
						bool bGSFPlayerAvatarsNonNull = false;
						//create helper class to hold different copies of this information
						AvatarAssetsLoaderParam pageDetails = new AvatarAssetsLoaderParam();
						pageDetails.pageNum = pageNum;
						pageDetails.parent = this;
						// This walks the page's four slots and stops at the end of the avatar list
						// or at a null avatar.
						for (int i = pageNum * mPageSize; i < (pageNum + 1) * mPageSize; i++)
						{	
							if (i >= AvatarManager.Instance.GSFPlayerAvatars.Count)
								break;
							bGSFPlayerAvatarsNonNull = true;
							
							GSFPlayerAvatar avatar = AvatarManager.Instance.GSFPlayerAvatars[i];
							
							if (avatar == null)
								break;

							pageDetails.numExpected++;
							AvatarAssetsLoader avatarLoader = new AvatarAssetsLoader();
							avatarLoader.layer = mLayer;
							avatarLoader.assembleLocation = new Vector3((10 * i), 1000, 0);

							if (avatarLoader.avatarAssets == null) { break; }
							avatarLoader.avatarAssets.index = i;
							
							// Entries are added in slot order, so position i - pageNum*4 equals i
							// % 4, the slot that AvatarAssetsLoaded later overwrites.
							pageDetails.avatarAssetsList.Add(avatarLoader.avatarAssets);
							
							// Every loader on a page reports to the same pageDetails, which counts
							// completions against numExpected.
							avatarLoader.LoadAvatar(avatar, pageDetails.AvatarAssetsLoaded, null);
						}
						// A page counts as a miss only if at least one of its indices was inside
						// the list, so pages wholly past the end are never awaited.
						if (bGSFPlayerAvatarsNonNull)
						{
							this.mMisses++;
						}
					}
				}
			}
			
			if (mMisses == 0)
			{
				OnDataAvailable();
			}
		}
		
		private void SecondChanceCallback(AvatarAssets avatarAssets, object param)
		{
			SecondChanceParam secondChanceParam = param as SecondChanceParam;
			List<AvatarAssets> returnList = secondChanceParam.returnList;
			int numExpected = secondChanceParam.numExpected;

            // The page is found from the index that was stored on the assets before loading.
            int cachedKey = avatarAssets.index / mPageSize;
            List<AvatarAssets> pageToUse;
            if (AvatarManager.Instance.avatarAssetsCache.TryGetValue(cachedKey, out pageToUse))
            {
                for (int index = 0; index < pageToUse.Count; index++)
                {
                    // If the avatar was already added to its page meanwhile, the cached one is
                    // returned and still counted in numCompleted.
                    if (avatarAssets.gsfPlayerAvatar.oid == pageToUse[index].gsfPlayerAvatar.oid)
                    {
                        returnList.Add(pageToUse[index]);
                        secondChanceParam.numCompleted++;
                        if (secondChanceParam.numCompleted >= numExpected)
                        {
                            mOwner.Remove(this);
                            if (mCallback != null)
                            {
                                mCallback(returnList, mParam);
                            }
                        }
                        return;
                    }
                }
                // A newly loaded avatar is appended to the end of its page's list.
                pageToUse.Add(avatarAssets);
            }
            else
            {
                // Even without a page, the avatar is still returned and counted below.
                Debugger.LogError("Avatar Assets page, " + cachedKey + ", does not exist.");
            }

			returnList.Add(avatarAssets);
			InitAvatarGameObject(avatarAssets);
			
			secondChanceParam.numCompleted++;
			if(secondChanceParam.numCompleted >= numExpected)
			{
				mOwner.Remove( this );
            	if(mCallback != null)
            	{
                	mCallback(returnList, mParam);
            	}
			}
		}
		
		/// <summary>
		/// Holds the per-page load state shared by all the loaders started for one page.
		/// </summary>
		private class AvatarAssetsLoaderParam
		{
			public int pageNum;
			public int numExpected;
			public int numLoaded;
            public CacheHelper parent;
			public List<AvatarAssets> avatarAssetsList = new List<AvatarAssets>(mPageSize);
			public void AvatarAssetsLoaded(AvatarAssets avatarAssets, object param)
			{
                // Loaded avatars persist across scene loads until CleanUp or ClearUnusedAvatars
                // destroys them.
                GameObject.DontDestroyOnLoad(avatarAssets.avatarGameObj);
				InitAvatarGameObject(avatarAssets);
				avatarAssetsList[avatarAssets.index % mPageSize] = avatarAssets;//"fall into place"

				numLoaded++;
                // The last completion on the page stores the list in the cache, replacing any
                // existing entry, and then tells the parent helper.
                if(numLoaded >= numExpected)
				{
                    if (AvatarManager.Instance.avatarAssetsCache.ContainsKey(pageNum))
                    {
                        AvatarManager.Instance.avatarAssetsCache[pageNum] = avatarAssetsList;
                    }
                    else
                    {
                        AvatarManager.Instance.avatarAssetsCache.Add(pageNum, avatarAssetsList);
                    }
                    parent.PageLoaded(this);
                }
			}
		}

		/// <summary>
		/// Carries the shared result list and the count of reloads still awaited into each
		/// SecondChanceCallback.
		/// </summary>
		private class SecondChanceParam
		{
            public List<AvatarAssets> returnList;
            public int numExpected;
            public int numCompleted;

            public SecondChanceParam(List<AvatarAssets> returnList, int numExpected)
            {
                this.returnList = returnList;
                this.numExpected = numExpected;
            }
		}
		
		/// <summary>
		/// Deactivates the avatar, parents it under a container that is created on demand and kept
		/// across scenes, and names it after the avatar.
		/// </summary>
		static private void InitAvatarGameObject(AvatarAssets avatarAssets)
		{
			avatarAssets.avatarGameObj.SetActiveRecursively(false);

			GameObject listObj = GameObject.Find("_List_Of_Avatars");
                        if (listObj == null)
                        {
                            listObj = new GameObject("_List_Of_Avatars");
                            GameObject.DontDestroyOnLoad(listObj);
                        }
		
 			avatarAssets.avatarGameObj.transform.parent = listObj.transform;
           	
			if (avatarAssets.avatarGameObj == null)
			{
				Debug.LogError("Avatar game object of " + avatarAssets.gsfPlayerAvatar.oid + " not loaded yet!");
				return;
			}
			
			avatarAssets.avatarGameObj.name = avatarAssets.gsfPlayerAvatar.name;
		}
	}
	
	private List<CacheHelper> mCacheRequests = new List<CacheHelper>();
	private SortedDictionary<int, List<AvatarAssets>> mAvatarAssetsCache = new SortedDictionary<int, List<AvatarAssets>>();
	/// <summary>
	/// The private constructor makes Instance the only AvatarManager.
	/// </summary>
	AvatarManager() {}
	public static readonly AvatarManager Instance = new AvatarManager();
}
