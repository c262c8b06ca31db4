/*
 * Supplies the journal's pet views: the active avatar as a JournalPetsDO, pages of avatar assets
 * six at a time, and the avatar count. Replies write into the shared mPetsDO and report through
 * stored callbacks, so the page and callback from the latest GetZingList call are reused by count
 * replies and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

internal class JournalPetsServices : IJournalServices
{
	readonly public static JournalPetsServices Instance = new JournalPetsServices();

	JournalPetsDO mPetsDO = new JournalPetsDO();
	IJournalServices.JournalPetsCurrentSvcResponse mGetCurrentZingCallback;
	IJournalServices.JournalPetsListSvcResponse    mGetZingsCallback;
	int mPage = 0;

	public JournalPetsServices() {}
	#region Public methods
	public void GetCurrentZingInfo(IJournalServices.JournalPetsCurrentSvcResponse pCallback)
	{
		GSFPlayerAvatar curAvatar = ClientManager.Instance.player.activePlayerAvatar;
		// Replaces the shared object; later list and count replies write into this new one.
		mPetsDO = null;
		mPetsDO = JournalPetsDO.Convert(curAvatar);
		mGetCurrentZingCallback = pCallback;
		if (mGetCurrentZingCallback != null)
		{
			mGetCurrentZingCallback(mPetsDO);
		}
	}
	public void GetZingList(IJournalServices.JournalPetsListSvcResponse pCallback, int pPage)
	{		
		mPage = pPage;
		// Six avatars per page: page 2 requests the range 12 to 18.
		int start = pPage * 6;
		int end   = start + 6;
		mGetZingsCallback = pCallback;
		AvatarManager.Instance.GetAvatarAssetsInRange(GetAvatarsHandler, start, end, null);
	}
	void GetAvatarsHandler(List<AvatarAssets> pAvatarList, object pParam)
	{
		mPetsDO.avatarList = null;
		mPetsDO.avatarList = pAvatarList;
		if (mGetZingsCallback != null)
		{
			mGetZingsCallback(mPetsDO, mPage);
		}
	}
	public void GetZingCount(IJournalServices.JournalPetsListSvcResponse pCallback)
	{
		// With more than one avatar known locally the count is set at once and no callback runs;
		// otherwise the server reply reports through the callback stored by GetZingList.
		if (AvatarManager.Instance != null && (AvatarManager.Instance.NumPlayerAvatars > 1))
		{
			mPetsDO.avatarCount = AvatarManager.Instance.NumPlayerAvatars;
		}
		else
		{
			UserServiceCall(ServiceEvent.GET_AVATARS,
					new GSFGetAvatarsSvc.GSFRequest(0, -1, null), GetAvatarCountHandler, ErrorHandler
				);
		}
	}
	void GetAvatarCountHandler(GSFSession pSession, GSFResponseMessage pMessage, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetAvatarsSvc.GSFResponse avatars = pMessage.Body as GSFGetAvatarsSvc.GSFResponse;
		if (avatars != null && avatars.avatars != null)
		{
			mPetsDO.avatarCount = avatars.avatars.Count;
		}
		if (mGetZingsCallback != null)
		{
			mGetZingsCallback(mPetsDO, mPage);
		}
	}
	public void RefreshZingList(bool pLastPage)
	{
		GetZingCount(null);
		if (pLastPage)
		{
			// Example: 13 avatars gives end index 12, 12 / 6 = 2 and last page 3, so mPage becomes
			// 2, the zero-based page holding avatars 12 to 17.
			int zingsPerPage = 6;
			int endZingIndex = AvatarManager.Instance.NumPlayerAvatars - 1;
			int lastPage = ((endZingIndex / zingsPerPage) + 1);
			mPage = lastPage - 1;
		}
		GetZingList(mGetZingsCallback, mPage);
	}
	public void RefreshSelectedZing(GSFPlayerAvatar pAvatar)
	{
		JournalPetsDO curDO = JournalPetsDO.Convert(pAvatar);
		if (mGetCurrentZingCallback != null)
		{
			mGetCurrentZingCallback(curDO);
		}
	}
	#endregion
}
