// Stand-in game server: the people of the zone, the friend Bud (another player, over the sync session), the NPCs of the zone asked for, the player's missions.
using System.Collections.Generic;

/// <summary>
/// Bud is in the zone: a sync login that INIT_LOCATION gave for a zone instance gets, after its
/// answer, Bud's GSFAddPlayerNotify; each move the client reports there gets Bud's next step
/// (a GSFPlayerMoveNotify). GET_PLAYER_NPCS answers with the NPCs of the zone the request names,
/// GET_PLAYER_MISSIONS with the missions in the state asked for, GET_PLAYER_MISSION_DETAIL with a
/// mission of GET_PLAYER_MISSIONS and its steps.
/// </summary>
public static class ZonePeople
{
	public static readonly GSFOID BudId = new GSFOID(4, 1, 1, 2);

	private static readonly HashSet<string> sZoneTokens = new HashSet<string>();
	private static int sStep;

	/// <summary>INIT_LOCATION answered a zone instance with this sync token.</summary>
	public static void EnteredZone(string syncToken)
	{
		lock (sZoneTokens)
		{
			sZoneTokens.Add(syncToken);
		}
	}

	/// <summary>What follows the answer to a sync login with this token: Bud, where he stands.</summary>
	public static List<GSFNotifyMsg> AfterSyncLogin(string syncToken)
	{
		List<GSFNotifyMsg> notifies = new List<GSFNotifyMsg>();
		lock (sZoneTokens)
		{
			if (!sZoneTokens.Remove(syncToken))
			{
				return notifies;
			}
		}
		notifies.Add(new GSFAddPlayerNotify(BudId, null, 1, null, false, 0, Position(300, 0), new List<GSFPosition>(), Facing(), Facing(), 0, 0, 0, new List<GSFPlayerActionNotify.GSFRequest>()));
		return notifies;
	}

	/// <summary>Bud's next step, from where he stands a metre further, over half a second.</summary>
	public static GSFNotifyMsg NextMove()
	{
		int from = 300 + 100 * (sStep++ % 4);
		return new GSFPlayerMoveNotify(BudId, null, false, new List<GSFPosition>() { Position(from, 0), Position(from + 100, 500) }, Facing(), Facing(), 0);
	}

	/// <summary>The NPCs of the answer that stand in the zone asked for.</summary>
	public static GSFGetPlayerNpcsSvc.GSFResponse InZone(GSFGetPlayerNpcsSvc.GSFResponse npcs, GSFOID zoneId)
	{
		npcs.npcs = npcs.npcs == null ? new List<GSFNPC>() : npcs.npcs.FindAll(npc => npc.zoneId == zoneId);
		return npcs;
	}

	/// <summary>The player's missions in the state the request asks for (ALL: every one).</summary>
	public static GSFGetPlayerMissionsSvc.GSFResponse InState(GSFGetPlayerMissionsSvc.GSFResponse missions, int action)
	{
		string state = ((GSFGetPlayerQuestAction)action).ToString();
		missions.playerMissions = missions.playerMissions == null ? new List<GSFPlayerQuest>() : missions.playerMissions.FindAll(mission => action == 0 || mission.questStateName == state);
		return missions;
	}

	/// <summary>A mission of the player and its steps: the mission quest's children, started.</summary>
	public static GSFGetPlayerMissionDetailSvc.GSFResponse Detail(GSFGetPlayerMissionsSvc.GSFResponse missions, GSFOID playerMissionId)
	{
		GSFGetPlayerMissionDetailSvc.GSFResponse detail = new GSFGetPlayerMissionDetailSvc.GSFResponse();
		detail.playerMissionSteps = new List<GSFPlayerQuest>();
		detail.playerMission = missions.playerMissions == null ? null : missions.playerMissions.Find(mission => mission.oid == playerMissionId);
		if (detail.playerMission != null && detail.playerMission.quest.children != null)
		{
			foreach (GSFQuest step in detail.playerMission.quest.children)
			{
				GSFPlayerQuest playerStep = new GSFPlayerQuest();
				playerStep.oid = step.playerQuestId;
				playerStep.quest = step;
				playerStep.questStateName = GSFQuestState.GSFValue.STARTED.ToString();
				detail.playerMissionSteps.Add(playerStep);
			}
		}
		return detail;
	}

	private static GSFPosition Position(int x, int t)
	{
		GSFPosition position = new GSFPosition();
		position.x = x;
		position.z = 300;
		position.t = t;
		return position;
	}

	private static GSFQth Facing()
	{
		GSFQth facing = new GSFQth();
		facing.w = 1f;
		return facing;
	}
}
