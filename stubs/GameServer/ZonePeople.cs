// Stand-in game server: the people of the zone, the friend Bud and Kit, who is none (other players, over the sync session), the NPCs of the zone asked for, the player's missions, the tasks' collected items.
using System.Collections.Generic;

/// <summary>
/// Bud and Kit are in the zone: a player whom INIT_LOCATION gave a zone instance gets, on the sync
/// session, their GSFAddPlayerNotify once ENTER_BUILDING has entered the zone's location (the
/// client forgets the players it knew as it enters), and GET_OTHER_PLAYER_DETAILS answers for
/// each; each move the client reports there gets Bud's next step (a GSFPlayerMoveNotify).
/// GET_PLAYER_NPCS answers with the NPCs of the zone the request names, GET_NPCS with those of
/// them it names, GET_PLAYER_MISSIONS with the missions (of the hierarchies asked for) in the
/// state asked for, GET_PLAYER_MISSION_DETAIL with a mission of
/// GET_PLAYER_MISSIONS and its steps, GET_RULE_INSTANCE_INFO_LIST with a rule property for each
/// quest asked about. ADD_QUEST_ITEM counts a player quest's items, and completes the quest (a
/// QuestCompleted notification with the player's next HEARTBEAT) once its rules are met.
/// </summary>
public static class ZonePeople
{
	public static readonly GSFOID BudId = new GSFOID(4, 1, 1, 2);
	/// <summary>Kit, another player in the zone, who is not a friend.</summary>
	public static readonly GSFOID KitId = new GSFOID(4, 1, 1, 4);

	private static readonly HashSet<long> sInZone = new HashSet<long>();
	private static int sStep;
	private static readonly Dictionary<string, int> sCollected = new Dictionary<string, int>();
	private static readonly Dictionary<long, List<GSFPlayerNotify>> sQueued = new Dictionary<long, List<GSFPlayerNotify>>();

	/// <summary>INIT_LOCATION answered this player with a zone instance (true) or a home.</summary>
	public static void Located(GSFOID playerId, bool zone)
	{
		lock (sInZone)
		{
			if (zone)
			{
				sInZone.Add(playerId.ToLong());
			}
			else
			{
				sInZone.Remove(playerId.ToLong());
			}
		}
	}

	/// <summary>
	/// What the player's sync session gets once the player has entered the zone's location
	/// (ENTER_BUILDING, after the sync login): Bud, where he stands, and Kit, who stands still a
	/// metre ahead and two to the left, nearer than the NPC there (Mo, at (-2, 2), whom a click on
	/// Kit would take otherwise) and clear of the way to him, to Bud and to the task's pickups.
	/// </summary>
	public static List<GSFNotifyMsg> Entered(GSFOID playerId)
	{
		List<GSFNotifyMsg> notifies = new List<GSFNotifyMsg>();
		lock (sInZone)
		{
			if (!sInZone.Contains(playerId.ToLong()))
			{
				return notifies;
			}
		}
		notifies.Add(new GSFAddPlayerNotify(BudId, null, 1, null, false, 0, Position(-150, 0), new List<GSFPosition>(), Facing(), Facing(), 0, 0, 0, new List<GSFPlayerActionNotify.GSFRequest>()));
		GSFPosition kit = Position(-190, 0);
		kit.z = 100;
		notifies.Add(new GSFAddPlayerNotify(KitId, null, 1, null, false, 0, kit, new List<GSFPosition>(), Facing(), Facing(), 0, 0, 0, new List<GSFPlayerActionNotify.GSFRequest>()));
		return notifies;
	}

	/// <summary>
	/// GET_OTHER_PLAYER_DETAILS: the data file's details (Bud's) for any player but Kit, and for
	/// Kit the same with his name and ids.
	/// </summary>
	public static GSFGetOtherPlayerDetailsSvc.GSFResponse Details(GSFGetOtherPlayerDetailsSvc.GSFResponse details, GSFOID playerId)
	{
		if (playerId == KitId && details.otherPlayerDetails != null)
		{
			GSFOtherPlayerDetails kit = details.otherPlayerDetails;
			kit.playerName = kit.worldName = kit.playerAvatar.name = "Kit";
			kit.playerAvatar.playerID = KitId;
			kit.playerAvatar.oid = new GSFOID(4, 11, 0, 4);
		}
		return details;
	}

	/// <summary>
	/// Bud's next step, from where he stands a metre to the side, over half a second: he walks to
	/// and fro across the way, four metres ahead of the zone's spawn.
	/// </summary>
	public static GSFNotifyMsg NextMove()
	{
		int from = -150 + 100 * (sStep++ % 3);
		return new GSFPlayerMoveNotify(BudId, null, false, new List<GSFPosition>() { Position(from, 0), Position(from + 100, 500) }, Facing(), Facing(), 0);
	}

	/// <summary>The NPCs of the answer that stand in the zone asked for (no zone: all of them).</summary>
	public static GSFGetPlayerNpcsSvc.GSFResponse InZone(GSFGetPlayerNpcsSvc.GSFResponse npcs, GSFOID zoneId)
	{
		npcs.npcs = npcs.npcs == null ? new List<GSFNPC>() : npcs.npcs.FindAll(npc => zoneId == null || npc.zoneId == zoneId);
		return npcs;
	}

	/// <summary>The NPCs of the player's answer that the request names.</summary>
	public static GSFGetNpcsSvc.GSFResponse Named(GSFGetPlayerNpcsSvc.GSFResponse npcs, GSFGetNpcsSvc.GSFResponse named, List<GSFOID> npcIDs)
	{
		named.npcs = npcs.npcs == null || npcIDs == null ? new List<GSFNPC>() : npcs.npcs.FindAll(npc => npcIDs.Contains(npc.oid));
		return named;
	}

	/// <summary>
	/// The player's missions in the state the request asks for (ALL: any); a mission whose quest
	/// names no place in the rules (no rule components) is sent whatever its state.
	/// </summary>
	public static GSFGetPlayerMissionsSvc.GSFResponse InState(GSFGetPlayerMissionsSvc.GSFResponse missions, int action)
	{
		string state = ((GSFGetPlayerQuestAction)action).ToString();
		missions.playerMissions.RemoveAll(mission => action != 0 && mission.questStateName != state && mission.quest.ruleProperty != null && mission.quest.ruleProperty.components != null);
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

	/// <summary>The data file's rule property for each quest the request names.</summary>
	public static GSFGetRuleInstanceInfoListSvc.GSFResponse ForEach(GSFGetRuleInstanceInfoListSvc.GSFResponse rules, List<GSFOID> objectIDs)
	{
		GSFRuleProperty property = rules.properties != null && rules.properties.Count > 0 ? rules.properties[0] : null;
		rules.objectIDs = objectIDs;
		rules.properties = objectIDs.ConvertAll(id => property);
		return rules;
	}

	/// <summary>
	/// ACCEPT_QUEST: the player quest starts with nothing collected, and with no completion of an
	/// earlier try of it still to come with a heartbeat.
	/// </summary>
	public static void Accepted(GSFOID playerQuestId)
	{
		lock (sCollected)
		{
			foreach (string key in new List<string>(sCollected.Keys))
			{
				if (key.StartsWith(playerQuestId + " ")) sCollected.Remove(key);
			}
			foreach (List<GSFPlayerNotify> queue in sQueued.Values) queue.RemoveAll(n => n.objectID == playerQuestId);
		}
	}

	/// <summary>
	/// ADD_QUEST_ITEM: the item counts toward its player quest. Once each rule of the quest's rule
	/// instance (GET_RULE_INSTANCE_INFO: the items' OIDS and the Count to collect) is met, the
	/// quest is completed (true), and the player's next heartbeat brings its QuestCompleted notification.
	/// </summary>
	public static bool Collected(GSFOID playerId, GSFRuleProperty instance, GSFAddQuestItemSvc.GSFRequest item)
	{
		lock (sCollected)
		{
			string key = item.playerQuestId + " " + item.itemId.ToLong();
			int count;
			sCollected.TryGetValue(key, out count);
			sCollected[key] = count + item.count;
			List<GSFRuleProperty> rules = new List<GSFRuleProperty>();
			foreach (GSFRuleProperty map in instance.childrenGroup["Maps"])
			{
				foreach (GSFRuleProperty set in map.childrenGroup["RuleSets"]) rules.AddRange(set.childrenGroup["Rules"]);
			}
			if (rules.TrueForAll(rule => sCollected.TryGetValue(item.playerQuestId + " " + rule.properties["OIDS"].Trim('[', ']'), out count) && count >= int.Parse(rule.properties["Count"])))
			{
				GSFPlayerNotify completed = new GSFPlayerNotify();
				completed.toPlayerID = playerId;
				completed.notificationID = new GSFOID(4, 0, 0, 21);
				completed.objectID = item.playerQuestId;
				Queue(playerId).Add(completed);
				return true;
			}
		}
		return false;
	}

	/// <summary>A notification for the player's next heartbeat.</summary>
	public static void Push(GSFOID playerId, GSFPlayerNotify notify)
	{
		lock (sCollected)
		{
			Queue(playerId).Add(notify);
		}
	}

	/// <summary>The heartbeat's answer with the notifications queued for the player since the last one.</summary>
	public static GSFHeartbeatSvc.GSFResponse Beat(GSFOID playerId, GSFHeartbeatSvc.GSFResponse beat)
	{
		if (playerId == null)
		{
			return beat;
		}
		lock (sCollected)
		{
			beat.queueNotify = new List<GSFPlayerNotify>(Queue(playerId));
			Queue(playerId).Clear();
		}
		return beat;
	}

	private static List<GSFPlayerNotify> Queue(GSFOID playerId)
	{
		List<GSFPlayerNotify> queue;
		if (!sQueued.TryGetValue(playerId.ToLong(), out queue))
		{
			queue = sQueued[playerId.ToLong()] = new List<GSFPlayerNotify>();
		}
		return queue;
	}

	private static GSFPosition Position(int x, int t)
	{
		GSFPosition position = new GSFPosition();
		position.x = x;
		position.z = 400;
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
