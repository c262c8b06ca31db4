using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the player's stats (energy, experience, level, money, estore points...) as the heartbeat,
/// GET_PLAYER_STATS and the login response report them, and maps the server's stats type ids to
/// GSFPlayerStatsType.GSFValue through GET_STATS_TYPE.
/// </summary>
public class PlayerStatsUpdater : BaseCommunicationManager
{
	public static readonly PlayerStatsUpdater Instance	= new PlayerStatsUpdater();

	/// <summary>
	/// Set while an awarded item waits for its dialog to be closed.
	/// </summary>
	public bool itemAwarded								= false;

	private List<GSFPlayerStats> mStats					= new List<GSFPlayerStats>();
	private Dictionary<long, GSFPlayerStatsType> mStatTypes	= new Dictionary<long, GSFPlayerStatsType>();
	private bool mStarted								= false;

	public PlayerStatsUpdater()
	{
	}

	public void Start()
	{
		if (mStarted)
		{
			return;
		}
		mStarted = true;
		HeartBeat.Instance.Subscribe(HeartBeatPlayerStatsHandler);
		UserServiceCall(GSFUserMessageTypes.GET_STATS_TYPE, new GSFGetStatsTypeSvc.GSFRequest(), GetStatsTypeResponseHandler, ErrorHandler);
	}

	public void Stop()
	{
		mStarted = false;
		HeartBeat.Instance.UnSubscribe(HeartBeatPlayerStatsHandler);
		mStats.Clear();
		mStatTypes.Clear();
		itemAwarded = false;
	}

	public void GetPlayerStats()
	{
		UserServiceCall(GSFUserMessageTypes.GET_PLAYER_STATS, new GSFGetPlayerStatsSvc.GSFRequest(), GetPlayerStatsResponseHandler, ErrorHandler);
	}

	public void HeartBeatPlayerStatsHandler(GSFHeartbeatSvc.GSFResponse response)
	{
		if (response != null && response.playerStats != null)
		{
			SetStats(response.playerStats);
		}
	}

	/// <summary>
	/// An award of a stat changes the stats on the server, so they are fetched again.
	/// </summary>
	public void HandleAwardOffered(Notification msg)
	{
		if (GetStatTypeFromOID(msg.objectId) != null)
		{
			GetPlayerStats();
		}
	}

	/// <summary>
	/// The value of one stat; an avatar stat is read for the active avatar. 0 when unknown.
	/// </summary>
	public int GetPlayerStatValue(GSFPlayerStatsType.GSFValue statType)
	{
		GSFOID avatarId = null;
		GSFPlayer player = ClientManager.Instance.player;
		if (player != null && player.activePlayerAvatar != null)
		{
			avatarId = player.activePlayerAvatar.oid;
		}

		int value = 0;
		foreach (GSFPlayerStats stats in mStats)
		{
			GSFPlayerStatsType type = GetStatType(stats.statsTypeId);
			if (type == null || type.v != statType)
			{
				continue;
			}
			if (type.isAvatar && stats.playerAvatarId != null && avatarId != null && !stats.playerAvatarId.Equals(avatarId))
			{
				continue;
			}
			value = stats.level;
		}
		return value;
	}

	/// <summary>
	/// The stat an object id stands for, or null when it is no stats type (an item).
	/// </summary>
	public GSFPlayerStatsType.GSFValue? GetStatTypeFromOID(GSFOID oid)
	{
		GSFPlayerStatsType type = GetStatType(oid);
		if (type == null)
		{
			return null;
		}
		return type.v;
	}

	public GSFOID GetStatTypeOIDFromStatType(GSFPlayerStatsType.GSFValue statType)
	{
		foreach (GSFPlayerStatsType type in mStatTypes.Values)
		{
			if (type.v == statType)
			{
				return type.oid;
			}
		}
		return null;
	}

	private GSFPlayerStatsType GetStatType(GSFOID oid)
	{
		GSFPlayerStatsType type;
		if (oid != null && mStatTypes.TryGetValue(oid.ToLong(), out type))
		{
			return type;
		}
		return null;
	}

	private void SetStats(List<GSFPlayerStats> stats)
	{
		int oldLevel = GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
		mStats = new List<GSFPlayerStats>(stats);
		int newLevel = GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
		if (newLevel != oldLevel && mStatTypes.Count > 0)
		{
			NotificationService<int>.Notify("LevelUpValue", newLevel);
		}
	}

	private void GetStatsTypeResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetStatsTypeSvc.GSFResponse resp = (GSFGetStatsTypeSvc.GSFResponse)response.Body;
		mStatTypes.Clear();
		if (resp.playerStatsTypes != null)
		{
			foreach (GSFPlayerStatsType type in resp.playerStatsTypes)
			{
				if (type.oid != null)
				{
					mStatTypes[type.oid.ToLong()] = type;
				}
			}
		}
	}

	private void GetPlayerStatsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerStatsSvc.GSFResponse resp = (GSFGetPlayerStatsSvc.GSFResponse)response.Body;
		if (resp.playerStats != null)
		{
			SetStats(resp.playerStats);
		}
		NotificationService<bool>.Notify("GetPlayerStats", true);
	}
}
