// Stand-in game server: the people of the zone, the friend Bud (another player, over the sync session) and the NPCs of the zone asked for.
using System.Collections.Generic;

/// <summary>
/// Bud is in the zone: a sync login that INIT_LOCATION gave for a zone instance gets, after its
/// answer, Bud's GSFAddPlayerNotify; each move the client reports there gets Bud's next step
/// (a GSFPlayerMoveNotify). GET_PLAYER_NPCS answers with the NPCs of the zone the request names.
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
