/*
 * Fills a JournalProfileDO from the local player and its stats, then asks the server for the
 * experience bounds of the player's level. The callback stored by GetProfileInfo can run up to
 * twice per call: once with the local values and again when the bounds arrive or the request
 * fails.
 */
using UnityEngine;
using System;

internal class JournalProfileServices : IJournalServices
{
	readonly public static JournalProfileServices Instance = new JournalProfileServices();

	JournalProfileDO mProfileDO = new JournalProfileDO();
	IJournalServices.JournalProfileSvcResponse mSvcCallback;
	int mPrevCurrentLevel;
	
	public JournalProfileServices()
	{
	}
	#region Public methods
	public void Initialize()
	{
		// Zero never equals a clamped level, so the first GetPlayerStats after this always
		// requests the bounds.
		mPrevCurrentLevel = 0;
	}
	public void GetProfileInfo(IJournalServices.JournalProfileSvcResponse pCallback)
	{
		GSFPlayer gsfPlayer             = ClientManager.Instance.player;
		mProfileDO.currentAvatar        = gsfPlayer.activePlayerAvatar;
		DateTime joinDate = new DateTime(2011,1,1);
		// A fixed default join date is used when the player has no creation date; either way it is
		// shown as full month name, day and four-digit year.
		if (gsfPlayer.createDate != null)
		{
			joinDate                    = (DateTime)gsfPlayer.createDate;
		}
		mProfileDO.joinDate             = joinDate.ToString("MMMM d, yyyy");
		mProfileDO.userName             = GetNameUtil.GetWorldName(ClientManager.Instance.player);
		mProfileDO.zingName             = gsfPlayer.activePlayerAvatar.name;
		mSvcCallback                    = pCallback;
		GetPlayerStats();
	}
	void GetPlayerStats()
	{
		int tmpLevel             = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
		// Level is held to 1..maxXPLevel; a stat of 0 becomes 1.
		short currLevel = (short)Mathf.Clamp(tmpLevel, 1, GameConfig.Instance.maxXPLevel);
		mProfileDO.currentLevel  = currLevel;
		mProfileDO.experiencePts = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);

		// Bounds are requested only when the level changes, so calls between level-ups keep
		// currLevelPts and nextLevelPts from the last reply.
		if (mPrevCurrentLevel != mProfileDO.currentLevel)
		{
			mPrevCurrentLevel = mProfileDO.currentLevel;
			UserServiceCall(ServiceEvent.GET_REQUIRED_EXPERIENCE,
			                new GSFGetRequiredExperienceSvc.GSFRequest(currLevel), OnGetExperience, ProfileErrorHandler
			                );
		}
		if (mSvcCallback != null)
		{
			mSvcCallback(mProfileDO);
		}
	}
	void OnGetExperience(GSFSession pSession, GSFResponseMessage pMessage, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRequiredExperienceSvc.GSFResponse pResponse = pMessage.Body as GSFGetRequiredExperienceSvc.GSFResponse;
		if (pResponse == null)
			return;
		mProfileDO.currLevelPts = pResponse.minExperience;
		mProfileDO.nextLevelPts = pResponse.maxExperience;
		if (mSvcCallback != null)
		{
			mSvcCallback(mProfileDO);
		}
	}
	void ProfileErrorHandler(GSFSession pSession, GSFErrorMessage pError, GSFRequestMessage pRequest, params object[] viewContext)
	{
		ErrorHandler(pSession, pError, pRequest);
		if (mSvcCallback != null)
		{
			mSvcCallback(mProfileDO);
		}
	}
	#endregion
}
