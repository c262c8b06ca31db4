/*
 * Runs a chain of server calls that reduces a player's outfits for free play. The currently worn
 * items move into outfit 1, outfit 1 becomes the current outfit, and the other outfits are
 * deleted. The constructor starts the chain, and each reply starts the next step: fetch outfits,
 * fetch the worn items, clear every outfit, add the items to outfit 1, set it current, then remove
 * the others. Each error path calls the fail callback and then CleanUp, which drops the stored
 * references.
 */
using System.Collections.Generic;

public class UpdateDressingToFreePlay
{
	public delegate void OnUpdateFail();
	
	public delegate void OnUpdateSuccess();
	
	private GSFOID mPlayerId;
	
	private GSFPlayerAvatar mPlayerAvatar;
	
	private List<GSFPlayerAvatarOutfit> mPlayerAvatarOutfits;
	
	private List<GSFPlayerItem> mCurrentlyWorn;
	
	private GSFPlayerAvatarOutfit mOutfit1;
	
	private int mOutfitCount;
	
	private OnUpdateSuccess mOnSuccess;
	
	private OnUpdateFail mOnFail;
	
	private int mClearedCount;
	
	private int mClearedExpected;

	public UpdateDressingToFreePlay(GSFOID playerId, GSFPlayerAvatar playerAvatar, OnUpdateSuccess onSuccess, OnUpdateFail onFail)
	{
		mPlayerAvatar = playerAvatar;
		mPlayerId = playerId;
		mOnSuccess = onSuccess;
		mOnFail = onFail;
		Start();
	}

	private void Start()
	{
		OutfitsManager.Instance.GetOutfits(mPlayerAvatar.oid, mPlayerId, GetOutfitsHandler, GetOutfitsError);
	}

	private void CleanUp()
	{
		mPlayerAvatar = null;
		mPlayerId = null;
		mPlayerAvatarOutfits = null;
		mCurrentlyWorn = null;
		mOutfit1 = null;
	}

	private void GetOutfitsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetOutfitsSvc.GSFResponse outfitsResponse = (GSFGetOutfitsSvc.GSFResponse)response.Body;
		mPlayerAvatarOutfits = outfitsResponse.playerAvatarOutfits;
		// Continues with two or more outfits, or with one while an outfit above 1 is worn. Zero
		// outfits, or a single outfit while wearing outfit 1, succeeds straight away.
		if (mPlayerAvatarOutfits.Count >= 1 && (mPlayerAvatarOutfits.Count != 1 || mPlayerAvatar.outfitNo > 1))
		{
			GetWornClothing();
			return;
		}
		if (mOnSuccess != null)
		{
			mOnSuccess();
		}
		CleanUp();
	}

	private void GetOutfitsError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("UpdateDressingToFreePlay::GetOutfitsError failed");
		if (mOnFail != null)
		{
			mOnFail();
		}
		CleanUp();
	}

	private void GetWornClothing()
	{
		// Looks for the outfit matching the avatar's current outfit number; if none matches, the
		// chain stops without calling either callback.
		foreach (GSFPlayerAvatarOutfit outfit in mPlayerAvatarOutfits)
		{
			if (outfit.outfitNo == mPlayerAvatar.outfitNo)
			{
				DressAvatarManager.Instance.GetAvatarOutFitItems(outfit.oid, mPlayerId, GetAvatarOutfitItemsHandler, GetAvatarOutfitItemsError);
				return;
			}
		}
		CleanUp();
	}

	private void GetAvatarOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetOutfitItemsSvc.GSFResponse outfitItemsResponse = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
		mCurrentlyWorn = outfitItemsResponse.outfitItems;
		ClearOutfit();
	}

	private void GetAvatarOutfitItemsError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("UpdateDressingToFreePlay::GetAvatarItemsError failed");
		if (mOnFail != null)
		{
			mOnFail();
		}
		CleanUp();
	}

	private void ClearOutfit()
	{
		mClearedCount = 0;
		// Counts every outfit, outfit 1 included; ClearOutfitHandler moves on only once that many
		// replies have arrived.
		mClearedExpected = mPlayerAvatarOutfits.Count;
		foreach (GSFPlayerAvatarOutfit outfit in mPlayerAvatarOutfits)
		{
			OutfitsManager.Instance.RemoveOutfitItems(outfit.oid, null, ClearOutfitHandler);
			if (outfit.outfitNo == 1)
			{
				// Remembered while clearing, because the add and set-current steps both target
				// outfit 1.
				mOutfit1 = outfit;
			}
		}
	}

	private void ClearOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		mClearedCount++;
		if (mClearedCount >= mClearedExpected)
		{
			AddCurrentlyWornToOutfit1();
		}
	}

	private void AddCurrentlyWornToOutfit1()
	{
		List<GSFOID> slotIds = new List<GSFOID>();
		List<GSFOID> itemIds = new List<GSFOID>();
		foreach (GSFPlayerItem wornItem in mCurrentlyWorn)
		{
			// Each item is put in its first acceptable slot, and the two lists stay paired by
			// index.
			slotIds.Add(wornItem.item.acceptableSlotIds[0]);
			itemIds.Add(wornItem.oid);
		}
		if (itemIds.Count > 0)
		{
			OutfitsManager.Instance.AddOutfitItems(mOutfit1.oid, itemIds, slotIds, AddToOutfitHandler);
		}
		else
		{
			// With nothing worn, the add request is skipped and outfit 1 is made current directly.
			SetToOutfit1();
		}
	}

	private void AddToOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		SetToOutfit1();
	}

	private void SetToOutfit1()
	{
		OutfitsManager.Instance.SetCurrentOutfit(mPlayerAvatar.oid, mOutfit1.oid, mOutfit1.outfitNo, SetCurrentOutfitHandler, SetCurrentOutfitError);
	}

	private void SetCurrentOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// Updates the local avatar to match the outfit the server just set.
		mPlayerAvatar.outfitNo = 1;
		mPlayerAvatar.playerAvatarOutfitId = mOutfit1.oid;
		foreach (GSFPlayerAvatarOutfit outfit in mPlayerAvatarOutfits)
		{
			if (outfit.outfitNo != 1)
			{
				// Counts the removal requests: with outfits 1, 2 and 3 the count reaches 2, and
				// CheckRemoveOutfitCompletion counts replies down to zero.
				mOutfitCount++;
				OutfitsManager.Instance.RemoveOutfit(outfit.oid, RemoveOutfitHandler, RemoveOutfitErrorHandler);
			}
		}
	}

	private void SetCurrentOutfitError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("UpdateDressingToFreePlay::SetCurrentOutfitError failed");
		if (mOnFail != null)
		{
			mOnFail();
		}
		CleanUp();
	}

	private void RemoveOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		CheckRemoveOutfitCompletion();
	}

	private void RemoveOutfitErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("UpdateDressingToFreePlay::RemoveOutfitErrorHandler failed");
		// A failed removal still counts as a reply, so success is reported after the last removal
		// reply either way.
		CheckRemoveOutfitCompletion();
	}

	private void CheckRemoveOutfitCompletion()
	{
		mOutfitCount--;
		if (mOutfitCount == 0)
		{
			if (mOnSuccess != null)
			{
				mOnSuccess();
			}
			CleanUp();
		}
	}
}
