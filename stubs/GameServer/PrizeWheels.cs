// Stand-in game server: each player's prize wheel, the free spins it holds, the timer that brings the next, and the prizes it gives.
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A wheel is a quest whose rule property (the data file's questRules) has a Registered group: its
/// prizes (X the slot, Y the layer, TemplateID the item's id in hex, Source_ID) and the free spins a
/// player starts with (X and Y 0), and the properties RespawnMaxCount (the most free spins a player
/// holds) and RespawnInterval (the milliseconds a spin takes to come back). Each player quest of it
/// keeps its own spins: ADD_QUEST_ITEM of a spin spends it, of a prize gives the player the prize's
/// item; below the most, a spin comes back each interval since the count fell below it.
/// GET_RULE_INSTANCE_DATA answers the prizes with the spins held, GET_RULE_COUNT_LIST each
/// expression asked for, evaluated on the wheel.
/// </summary>
public class PrizeWheels
{
	private class Wheel
	{
		public GSFRuleProperty rules;
		public List<GSFRuleProperty> spins;
		/// <summary>When the spins last fell below the most: the respawn's timer runs from there.</summary>
		public DateTime since = DateTime.UtcNow;
	}

	private readonly Dictionary<string, Wheel> mWheels = new Dictionary<string, Wheel>();

	/// <summary>A registered spin: at slot 0, layer 0 (WheelGameManager.cs:575).</summary>
	private static bool IsSpin(GSFRuleProperty registered)
	{
		return Property(registered, "X") == 0 && Property(registered, "Y") == 0;
	}

	private static long Property(GSFRuleProperty rule, string name)
	{
		string value;
		return rule.properties != null && rule.properties.TryGetValue(name, out value) ? long.Parse(value, CultureInfo.InvariantCulture) : 0;
	}

	/// <summary>
	/// The player's wheel of that player quest, made with the data's first spins the first time;
	/// its spins brought up to date. Null where the quest's rules are no wheel's.
	/// </summary>
	private Wheel Of(GSFOID playerId, GSFOID playerQuestId, GSFRuleProperty rules)
	{
		if (playerId == null || playerQuestId == null || rules.childrenGroup == null || !rules.childrenGroup.ContainsKey("Registered"))
		{
			return null;
		}
		Wheel wheel;
		if (!mWheels.TryGetValue(playerId + " " + playerQuestId, out wheel))
		{
			wheel = mWheels[playerId + " " + playerQuestId] = new Wheel();
			wheel.rules = rules;
			wheel.spins = rules.childrenGroup["Registered"].FindAll(IsSpin);
		}
		long most = Property(rules, "RespawnMaxCount");
		long interval = Property(rules, "RespawnInterval");
		while (interval > 0 && wheel.spins.Count < most && DateTime.UtcNow - wheel.since >= TimeSpan.FromMilliseconds(interval))
		{
			GSFRuleProperty spin = new GSFRuleProperty();
			spin.properties = new Dictionary<string, string>(rules.childrenGroup["Registered"].Find(IsSpin).properties);
			spin.properties["Source_ID"] = Guid.NewGuid().ToString("N");
			wheel.spins.Add(spin);
			wheel.since += TimeSpan.FromMilliseconds(interval);
		}
		return wheel;
	}

	/// <summary>The wheel's rule instance: its prizes and the spins the player holds; null for no wheel.</summary>
	public GSFRuleProperty Registered(GSFOID playerId, GSFOID playerQuestId, GSFRuleProperty rules)
	{
		lock (mWheels)
		{
			Wheel wheel = Of(playerId, playerQuestId, rules);
			if (wheel == null)
			{
				return null;
			}
			GSFRuleProperty instance = new GSFRuleProperty();
			instance.properties = rules.properties;
			instance.childrenGroup = new Dictionary<string, List<GSFRuleProperty>>();
			instance.childrenGroup["Registered"] = rules.childrenGroup["Registered"].FindAll(r => !IsSpin(r));
			instance.childrenGroup["Registered"].AddRange(wheel.spins);
			return instance;
		}
	}

	/// <summary>
	/// An expression's count on the wheel (null for no wheel), written prefix ("- A % B C" is A less
	/// B modulo C, WheelGameManager.cs:23): a number, a property of its rules, Respawn (1 while the
	/// spins are below the most) or Respawn@Evaluate:ModifiedTime.Time.MilliSecond (the milliseconds
	/// since its timer started).
	/// </summary>
	public long? Count(GSFOID playerId, GSFOID playerQuestId, GSFRuleProperty rules, string expression)
	{
		lock (mWheels)
		{
			Wheel wheel = Of(playerId, playerQuestId, rules);
			return wheel == null ? (long?)null : Evaluate(wheel, new Queue<string>(expression.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
		}
	}

	private static long Evaluate(Wheel wheel, Queue<string> tokens)
	{
		string token = tokens.Dequeue();
		long number;
		if (token == "-" || token == "%")
		{
			long a = Evaluate(wheel, tokens);
			long b = Evaluate(wheel, tokens);
			return token == "-" ? a - b : b == 0 ? 0 : a % b;
		}
		if (token == "Respawn")
		{
			return wheel.spins.Count < Property(wheel.rules, "RespawnMaxCount") ? 1 : 0;
		}
		if (token == "Respawn@Evaluate:ModifiedTime.Time.MilliSecond")
		{
			return (long)(DateTime.UtcNow - wheel.since).TotalMilliseconds;
		}
		return long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : Property(wheel.rules, token);
	}

	/// <summary>
	/// ADD_QUEST_ITEM on a wheel (false for no wheel): a spin (at 0, 0: WheelGameManager.cs:217-222)
	/// is spent, the one of its Source_ID; a prize (at its slot and layer, WheelGameManager.cs:901-905)
	/// gives its item to the player.
	/// </summary>
	public bool Added(GSFOID playerId, GSFAddQuestItemSvc.GSFRequest item, GSFRuleProperty rules, PlayerHomes homes)
	{
		lock (mWheels)
		{
			Wheel wheel = Of(playerId, item.playerQuestId, rules);
			if (wheel == null)
			{
				return false;
			}
			int x = item.objectPosition == null ? 0 : item.objectPosition.x;
			int y = item.objectPosition == null ? 0 : item.objectPosition.y;
			if (x == 0 && y == 0)
			{
				if (wheel.spins.RemoveAll(s => s.properties["Source_ID"] == item.itemInstanceUUID) > 0 && wheel.spins.Count + 1 == Property(rules, "RespawnMaxCount"))
				{
					wheel.since = DateTime.UtcNow;
				}
			}
			else if (rules.childrenGroup["Registered"].Exists(r => Property(r, "X") == x && Property(r, "Y") == y && long.Parse(r.properties["TemplateID"], NumberStyles.HexNumber) == item.itemId.ToLong()))
			{
				homes.Give(playerId, item.itemId, item.count);
			}
			return true;
		}
	}
}
