using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helper class for loading Avatar.
/// </summary>
public class AvatarAssetsLoader
{
	// The callback for when the avatar assets have been loaded.
	public delegate void LoadAvatarAssetsCallback(AvatarAssets avatarAssets, object param);
	/// <summary>
	/// Kept so ExecuteCallbacks can hand each queued loader its own param back, even though all of
	/// them share one assembled result.
	/// </summary>
	private object mParam;
	private AvatarAssembler mAssembler;
	private LoadAvatarAssetsCallback mCallback;
	//////////////////////////////////////////////////////////
	// Even though these are public variables, please treat //
	// them as if they were properties including changing   //
	// them before calling LoadAvatar.						//
	//////////////////////////////////////////////////////////
	public int layer = RaycastLayer.Avatar;
	public Vector3 assembleLocation = Vector3.zero;
	public bool avatarOnly = false;

	private AvatarAssets mAvatarAssets = new AvatarAssets();
	public AvatarAssets avatarAssets
	{
		get { return mAvatarAssets; }
	}
	
	//The assembly process uses StartCoroutine (through AvatarManager) the assemble method gets
	//called multiple times in different instances of the class.  So this list is kept as not
	//to overload the system.  All the calls to LoadAvatar will get put into the List<AvatarAssetsLoader> and when one completes, all the others will complete too.
	private static Dictionary<GSFPlayerAvatar, List<AvatarAssetsLoader>> mInProgess = new Dictionary<GSFPlayerAvatar, List<AvatarAssetsLoader>>();

	/// <summary>
	/// Only the first loader for a given player avatar starts an assembler; later callers just join
	/// its list and are called back when that first one finishes. Set layer, assembleLocation and
	/// avatarOnly before calling, because only the first loader's values are used.
	/// </summary>
	public void LoadAvatar(GSFPlayerAvatar playerAvatar, LoadAvatarAssetsCallback callback, object param)
	{
		mAvatarAssets.gsfPlayerAvatar = playerAvatar;
		
		mParam = param;
		mCallback = callback;
		
		List<AvatarAssetsLoader> returnList;
		// A stored null list is replaced rather than trusted, so a joiner is never lost.
		if( mInProgess.ContainsKey( playerAvatar ) )
		{
			returnList = mInProgess[playerAvatar];
			if( returnList == null )
			{
				returnList = new List<AvatarAssetsLoader>();
				mInProgess[playerAvatar] = returnList;
			}
			returnList.Add(this);
		}
		else
		{
			returnList = new List<AvatarAssetsLoader>();
			returnList.Add( this );
			mInProgess.Add(playerAvatar, returnList);
			
			mAssembler = new AvatarAssembler( playerAvatar, assembleLocation, layer );
			mAssembler.LoadAvatar(OnAvatarAssembled, mAvatarAssets);
		}
	}
	
	private void ProcessAnimations(AvatarAssets avAssets)
	{
		if (avAssets.avatarGameObj == null)
		{
			Debugger.LogError("Asset object is null!");
			return;
		}
		Animation[] animObjects = avAssets.avatarGameObj.GetComponentsInChildren<Animation>(true);
		if (animObjects.Length < 1)
		{
			Debugger.LogError("Animation object is null!");
			return;
		}
		animObjects[0].Play();
	}

	/// <summary>
	/// The assembled GameObject must already carry an AvatarProperty, or the next line throws.
	/// </summary>
	private void OnAvatarAssembled(GameObject avatar, object param)
	{
		AvatarAssets avAssets = (AvatarAssets)param;

		// Make sure the avatar asset contain a reference to the assets
		AvatarProperty prop = avatar.GetComponent<AvatarProperty>();
		prop.assets = avAssets;
		avAssets.avatarGameObj = avatar;

                // With avatarOnly set, items and outfits are skipped and waiting callers get a
                // bare avatar straight away.
                if (avatarOnly)
                {
                    ExecuteCallbacks();
                }
                else
                {
                    ProcessAnimations(avAssets);
                    LoadAvatarItems();
                }
	}

	private void LoadAvatarItems()
	{
		// Without a player oid or an outfit id there is nothing to ask the server for, so the
		// avatar is dressed from a freshly initialised outfit instead.
		if ((ClientManager.Instance.player.oid != null) &&
		    (mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId != null))
		{
			DressAvatarManager.Instance.GetAvatarOutFitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, ClientManager.Instance.player.oid,
                                              GetAvatarItemsResponseHandler,GetAvatarItemsErrorHandler);
			return;
		}
		FinishExecution();
	}

	/// <summary>
	/// Also the fallback when fetching the outfit items fails, so the avatar is still dressed and
	/// the outfit lookup still runs.
	/// </summary>
	private void FinishExecution()
	{
		//dress the avatar
		mAvatarAssets.currentlyWorn = new Outfit();
		mAvatarAssets.currentlyWorn.Init();

        DressAvatarManager.Instance.DressAttire( mAvatarAssets.avatarGameObj, mAvatarAssets.currentlyWorn.Clothes, true );

		LoadOutfit();
    }
	
	private void GetAvatarItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetOutfitItemsSvc.GSFResponse outFitItems = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
		// Load the avatar outfit from the service objects
		mAvatarAssets.currentlyWorn = new Outfit();
		mAvatarAssets.currentlyWorn.Init();
		
		foreach(GSFPlayerItem item in outFitItems.outfitItems)
		{
                    // An item that arrives with an asset map refreshes the cache; one without
                    // takes whatever the cache last stored for that item oid.
                    if ((item.item.assetMap != null) &&
                         (item.item.assetMap.Count > 0))
                    {
                        AssetCache.Instance.Add(item.item.oid, item.item.assetMap);
                    }
                    else
                    {
                        item.item.assetMap = AssetCache.Instance.Find(item.item.oid);
                    }

                    mAvatarAssets.currentlyWorn.SetClothing(item.slotId, item);
		}
		//dress the avatar
        DressAvatarManager.Instance.DressAttire( mAvatarAssets.avatarGameObj, mAvatarAssets.currentlyWorn.Clothes, true );
                
		LoadOutfit();
	}
	
	protected void GetAvatarItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		FinishExecution();
	}

	private void LoadOutfit()
	{
		OutfitsManager.Instance.GetOutfits(mAvatarAssets.gsfPlayerAvatar.oid, ClientManager.Instance.player.oid,
                                    LoadOufitResponseHandler, LoadOutfitErrorHandler);
	}

	
	private void LoadOufitResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// Load the avatar outfit from the service objects
	
		GSFGetOutfitsSvc.GSFResponse presetOutfits = (GSFGetOutfitsSvc.GSFResponse)response.Body;
		mAvatarAssets.outfits = new PresetOutfits();
		foreach(GSFPlayerAvatarOutfit outfit in presetOutfits.playerAvatarOutfits)
		{
                    mAvatarAssets.outfits.SetOutfit(outfit.outfitNo, outfit.oid);
		}

		// Callbacks fire only once both the items and the outfit list have been handled, on
		// success or on error, so waiters are never left hanging.
		ExecuteCallbacks();
	}
		
	protected void LoadOutfitErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("Failed to retrieve outfits for avatar.");
		ExecuteCallbacks();
	}

	/// <summary>
	/// Every queued loader gets the same mAvatarAssets object. The entry is then removed so a later
	/// LoadAvatar for this avatar starts a new assembly.
	/// </summary>
	private void ExecuteCallbacks()
	{
		List<AvatarAssetsLoader> returnList;
		if( mInProgess.TryGetValue( mAvatarAssets.gsfPlayerAvatar, out returnList ) )
		{
			for(int index = 0; index < returnList.Count; index++)
			{
				if(returnList[index].mCallback != null)
				{
					returnList[index].mCallback( mAvatarAssets, returnList[index].mParam );
				}
			}
			
			returnList.Clear();
			
			mInProgess.Remove( mAvatarAssets.gsfPlayerAvatar );
		}
	}
}
