using UnityEngine;

/// <summary>
/// The experience limit of free play: a free player earns experience only up to the top of level
/// GameConfig.maxFreePlayXPLevel; past it awards hold no experience and the level-up membership
/// billboard is shown once.
/// </summary>
public class FreePlayModeManager : BaseCommunicationManager
{
	public enum RewardState
	{
		/// <summary>A member: no limit.</summary>
		Normal,
		/// <summary>A free player below the limit: the experience is given.</summary>
		GiveReward,
		/// <summary>A free player at the limit, the billboard already shown.</summary>
		NoXPPoints,
		/// <summary>A free player at the limit, the billboard still to show.</summary>
		NoXPPointsAndBillboard
	}

	public static readonly FreePlayModeManager Instance	= new FreePlayModeManager();

	/// <summary>
	/// Set once the level-up billboard has been shown in this session.
	/// </summary>
	public bool RewardBillBoardShown					= false;

	private int mMaxExperience							= -1;

	public FreePlayModeManager()
	{
	}

	public void Start()
	{
		RewardBillBoardShown = false;
		mMaxExperience = -1;
	}

	/// <summary>
	/// Asks for the experience at the top of the last free level.
	/// </summary>
	public void GetExperienceRange()
	{
		short level = (short)Mathf.Max(GameConfig.Instance.maxFreePlayXPLevel, 1);
		UserServiceCall(GSFUserMessageTypes.GET_REQUIRED_EXPERIENCE, new GSFGetRequiredExperienceSvc.GSFRequest(level), ExperienceRangeHandler, ErrorHandler);
	}

	private void ExperienceRangeHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRequiredExperienceSvc.GSFResponse resp = (GSFGetRequiredExperienceSvc.GSFResponse)response.Body;
		mMaxExperience = resp.maxExperience;
	}

	/// <summary>
	/// What becomes of an experience award of this size.
	/// </summary>
	public RewardState GetRewardState(int experienceAward)
	{
		if (!GameSettings.isFreePlayMode)
		{
			return RewardState.Normal;
		}
		int level = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
		int experience = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);
		bool atLimit = level > GameConfig.Instance.maxFreePlayXPLevel
			|| (mMaxExperience >= 0 && experience + experienceAward > mMaxExperience);
		if (!atLimit)
		{
			return RewardState.GiveReward;
		}
		return RewardBillBoardShown ? RewardState.NoXPPoints : RewardState.NoXPPointsAndBillboard;
	}

	/// <summary>
	/// The server reported a membership: the free-play limits end for this session.
	/// </summary>
	public void SwitchToPaidMode()
	{
		GameSettings.isFreePlayMode = false;
		RewardBillBoardShown = false;
	}
}
