using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Jobs25to36Tests
{
	public Jobs25to36Tests()
	{
		PlayerLoop.Reset();
	}

	// Job 26: NPC stores
	[Fact]
	public void NpcStoreSortsByLockLevelAndReloadsWhenTheRelationshipLevelMoves()
	{
		GameTestSupport.Connect();
		GSFOID npc = new GSFOID(4, 30, 0, 77);
		USNPCStoreManager.Instance.currentNPC = npc;
		NPCManager.Instance.listRelationships[npc] = new NPCManager.NPCRelationship() { level = 2 };
		NPCStoreSVCS store = new NPCStoreSVCS();
		store.currentNPCStoreID = new GSFOID(4, 69, 0, 5);

		List<GetProductItemsResponse> answers = new List<GetProductItemsResponse>();
		store.GetProductItems(null, ShopEnums.ItemSorting.ByLockLevel, r => answers.Add(r));
		Assert.True(GameTestSupport.RunUntil(() => answers.Count == 1));
		Assert.Empty(answers[0].shopProducts);

		GSFStoreItem high = StoreItem(new GSFOID(4, 70, 0, 11), 10, null);
		high.locked = true;
		high.ruleProperty = Rules(Rule("Npc.Level", 5, 2, false));
		GSFStoreItem low = StoreItem(new GSFOID(4, 70, 0, 12), 30, 0);
		low.locked = true;
		low.ruleProperty = Rules(Rule("Npc.Level", 3, 2, false));
		GSFStoreItem open = StoreItem(new GSFOID(4, 70, 0, 13), 50, 40);
		Handle(store, "ListStoreInventoryResponseHandler", new GSFGetAllStoreItemsSvc.GSFResponse() { storeItems = new List<GSFStoreItem>() { high, low, open } }, null);
		Assert.Equal(new GSFOID[] { open.oid, low.oid, high.oid }, answers[1].shopProducts.ConvertAll(p => p.ProductId).ToArray());
		Assert.Equal(new long[] { 40, 30, 10 }, answers[1].shopProducts.ConvertAll(p => p.Price).ToArray());

		// Same relationship level: the cached list comes back at once; a new level asks the server again.
		store.GetProductItems(null, ShopEnums.ItemSorting.ByLowerPrice, r => answers.Add(r));
		Assert.Equal(3, answers.Count);
		Assert.Equal(high.oid, answers[2].shopProducts[0].ProductId);
		NPCManager.Instance.listRelationships[npc].level = 3;
		store.GetProductItems(null, ShopEnums.ItemSorting.ByLowerPrice, r => answers.Add(r));
		Assert.True(GameTestSupport.RunUntil(() => answers.Count == 4));
		Assert.Empty(answers[3].shopProducts);
		NPCManager.Instance.listRelationships.Remove(npc);
		USNPCStoreManager.Instance.currentNPC = null;
	}

	// Job 27: Home shop
	[Fact]
	public void HomeShopListsTheItemsOfTheStoreFoundForItsNpc()
	{
		GameTestSupport.Connect();
		// Sandy, whose store the server lists (LIST_STORES), with her cake and lantern.
		HomeShopManager.Instance.currentNPC = new GSFOID(4, 13, 0, 7);
		List<ShopProductItem> items = null;
		try
		{
			new HomeShopServicesManager().GetShopItems(l => items = l);
			Assert.True(GameTestSupport.RunUntil(() => items != null));
		}
		finally
		{
			HomeShopManager.Instance.currentNPC = null;
		}
		Assert.Equal(new GSFOID[] { new GSFOID(4, 73, 0, 20), new GSFOID(4, 73, 0, 21) }, items.ConvertAll(p => p.ProductId).ToArray());
		Assert.Equal(new long[] { 15, 35 }, items.ConvertAll(p => p.Price).ToArray());
	}

	// Job 29: Tasks & quests: the reason a locked item gives
	[Fact]
	public void LockReasonListsTheUnmetRulesOfEachUnmetRuleSet()
	{
		GSFRuleProperty unmet = Node("Rules", new List<GSFRuleProperty>() { Rule("Player.Level", 5, 2, false), Rule("Player.Tier@Server:User", 3, 2, false) });
		GSFRuleProperty met = Node("Rules", new List<GSFRuleProperty>() { Rule("Player.Purchase", 1, 1, true) });
		GSFRuleProperty rules = Node("ChildRules", new List<GSFRuleProperty>() { Node("RuleSets", new List<GSFRuleProperty>() { unmet, met }) });
		Localization text = Localization.Instance;
		string level = string.Format(text.Get("LOC_RequiredLevel"), 5);
		string tier = string.Format(text.Get("Tier {0}"), 3);
		string purchase = string.Format(text.Get("Purchase {0}"), 1);

		Assert.Equal(level + text.Get(" and ") + tier, LockRulesParser.Instance.GetLockReasonDescription(rules));
		Dictionary<string, LockRulesParser.Counts> counts = new Dictionary<string, LockRulesParser.Counts>();
		Assert.Equal(level + text.Get(" and ") + tier + text.Get(" or ") + purchase, LockRulesParser.Instance.GetLockReasonDescription(rules, true, counts));
		Assert.Equal(new int[] { 3, 2 }, new int[] { counts["Tier"].required, counts["Tier"].current });
		Assert.Equal(">=", counts["Purchase"].comparator);
	}

	// Job 31: Mob quests, group (LFG) & multiplayer quests
	[Fact]
	public void GroupQuestJoinsTheInvitedQuestThenAcceptsIt()
	{
		GameTestSupport.Connect();
		ClientLFGManager lfg = new ClientLFGManager();
		List<object[]> accepted = new List<object[]>();
		ClientLFGManager.ClientLFGAcceptCallback onAccept = (q, id, isAccepted, canStart, canPlay) => accepted.Add(new object[] { q, id, isAccepted });
		lfg.AcceptQuest(onAccept);
		Assert.Equal(new object[] { null, null, false }, accepted[0]);

		List<object[]> joined = new List<object[]>();
		GSFOID playerQuestId = new GSFOID(4, 53, 0, 9);
		lfg.SetLFGContext(new GSFOID(4, 1, 1, 2), playerQuestId, (q, id) => joined.Add(new object[] { q, id }));
		Assert.True(GameTestSupport.RunUntil(() => joined.Count == 1));
		GSFQuest quest = (GSFQuest)joined[0][0];
		Assert.Equal(new GSFOID(4, 15, 0, 40), quest.oid);
		Assert.Equal(playerQuestId, joined[0][1]);
		lfg.AcceptQuest(onAccept);
		Assert.True(GameTestSupport.RunUntil(() => accepted.Count == 2));
		Assert.Equal(new object[] { quest, playerQuestId, false }, accepted[1]);

		// An invite whose quest is gone reports nothing to join.
		Handle(lfg, "GetInvitedPlayerQuestHandler", new GSFGetInvitedPlayerQuestSvc.GSFResponse(), null);
		Assert.Equal(new object[] { null, null }, joined[1]);
	}

	// Job 32: Space race (multiplayer minigame)
	[Fact]
	public void SpaceRaceUnshieldsNewItemsUntilAborted()
	{
		MultiplayerQuest quest = new MultiplayerQuest();
		quest.jsonData = TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("Unfreeze_Time = 5\n"));
		GameObject game = new GameObject("SpaceRace");
		SpaceRace race = game.AddComponent<SpaceRace>();
		race.quest = quest;
		GameTestSupport.RunUntil(() => false, 2);

		GameObject crystal = new GameObject("Crystal");
		crystal.AddComponent<TaskCollectableItem>();
		GameObject shield = new GameObject("shield");
		shield.AddComponent<SphereCollider>();
		shield.transform.parent = crystal.transform;
		NotificationService<GameObject>.Notify("NextItemSpawned", crystal);
		bool shieldedWhileLive = shield.activeSelf;
		race.AbortGame();
		shield.SetActiveRecursively(true);
		NotificationService<GameObject>.Notify("NextItemSpawned", crystal);
		bool shieldedAfterAbort = shield.activeSelf;
		UnityEngine.Object.DestroyImmediate(crystal);
		UnityEngine.Object.DestroyImmediate(game);

		Assert.False(shieldedWhileLive);
		Assert.True(shieldedAfterAbort);
	}

	// Job 33: Rune / curse adventure (multiplayer minigame)
	[Fact]
	public void RuneAdventureSharesItsButtonsAndRaisesTheStartFlagOnce()
	{
		GameTestSupport.Connect();
		MultiplayerQuest quest = new MultiplayerQuest();
		quest.template = new GSFQuest() { oid = new GSFOID(4, 40, 0, 33) };
		quest.playerQuestId = new GSFOID(4, 41, 0, 33);
		quest.startFlagId = new GSFOID(4, 50, 0, 1);
		quest.endFlagId = new GSFOID(4, 50, 0, 2);
		quest.jsonData = TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("Nix_Item_Id = 123\nNix_Frequency = 10\nUnfreeze_Time = 4\n"));
		MultiplayerQuest.Button gate = new MultiplayerQuest.Button() { uniqueName = "RuneGate" };
		gate.state["open"] = "false";
		quest.buttons.Add(gate);
		GameObject game = new GameObject("Runescape");
		Runescape runes = game.AddComponent<Runescape>();
		runes.quest = quest;
		GameTestSupport.RunUntil(() => quest.syncObjects.Count > 0, 5);

		int startFlags = 0;
		CallbackDelegate<bool> onStart = b => startFlags++;
		NotificationService<bool>.AddListener("MultiplayerStartFlag", onStart);
		Notification collected = new Notification(new GSFOID(4, 1, 1, 1));
		collected.objectId2 = quest.startFlagId;
		runes.QuestItemCollected(collected);
		runes.QuestItemCollected(collected);
		NotificationService<bool>.RemoveListener("MultiplayerStartFlag", onStart);
		UnityEngine.Object.DestroyImmediate(game);

		GSFSynchronizableObject shared = Assert.Single(quest.syncObjects);
		Assert.Equal("RuneGate", shared.uniqueName);
		Assert.Same(gate.state, shared.state);
		Assert.Equal(1, startFlags);
	}

	// Job 35: NPC interaction & relationships
	[Fact]
	public void TalkingToAnNpcRefreshesTheRelationshipLevels()
	{
		GameTestSupport.Connect();
		NPCManager npcs = NPCManager.Instance;
		GSFOID zone = npcs.currentZone;
		npcs.currentZone = new GSFOID(4, 16, 0, 2421515);
		List<List<GSFNpcRelationship>> events = new List<List<GSFNpcRelationship>>();
		CallbackDelegate<List<GSFNpcRelationship>> onEvent = r => events.Add(r);
		NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", onEvent);
		npcs.NpcInteraction(new GSFOID(4, 30, 0, 81), 1, 5);
		bool refreshed = GameTestSupport.RunUntil(() => events.Count == 1);

		GSFOID known = new GSFOID(4, 30, 0, 81), met = new GSFOID(4, 30, 0, 82);
		npcs.listRelationships[known] = new NPCManager.NPCRelationship() { level = 1 };
		NPCManager.NPCRelationship kept = npcs.listRelationships[known];
		List<GSFNpcRelationship> levels = new List<GSFNpcRelationship>()
		{
			new GSFNpcRelationship() { npcID = known, level = 2, points = 40, minPoints = 30, maxPoints = 60 },
			new GSFNpcRelationship() { npcID = met, level = 1, points = 5, minPoints = 0, maxPoints = 29 }
		};
		Handle(npcs, "GetNPCRelationshipsHandler", new GSFGetNpcRelationshipsSvc.GSFResponse() { relationships = levels }, null);
		NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", onEvent);
		npcs.currentZone = zone;
		NPCManager.NPCRelationship first = npcs.listRelationships[met];
		npcs.listRelationships.Remove(known);
		npcs.listRelationships.Remove(met);

		Assert.True(refreshed);
		Assert.Same(levels, events[1]);
		Assert.Equal(new int[] { 2, 40, 30, 60 }, new int[] { kept.level, kept.points, kept.min, kept.max });
		Assert.Equal(new int[] { 1, 5, 0, 29 }, new int[] { first.level, first.points, first.min, first.max });
	}

	private static GSFStoreItem StoreItem(GSFOID id, long price, long? salePrice)
	{
		GSFStoreItem item = new GSFStoreItem();
		item.oid = id;
		item.price = price;
		item.salePrice = salePrice;
		item.currencyID = new GSFOID(4, 89, 0, 1);
		item.item = new GSFItem();
		item.item.assetMap = new Dictionary<string, List<GSFAsset>>();
		return item;
	}

	/// <summary>Lock rules in the shape LockRulesParser walks: ChildRules, RuleSets, Rules.</summary>
	private static GSFRuleProperty Rules(params GSFRuleProperty[] rules)
	{
		GSFRuleProperty set = Node("Rules", new List<GSFRuleProperty>(rules));
		GSFRuleProperty child = Node("RuleSets", new List<GSFRuleProperty>() { set });
		return Node("ChildRules", new List<GSFRuleProperty>() { child });
	}

	private static GSFRuleProperty Node(string group, List<GSFRuleProperty> children)
	{
		GSFRuleProperty node = new GSFRuleProperty();
		node.properties = new Dictionary<string, string>();
		node.childrenGroup = new Dictionary<string, List<GSFRuleProperty>>() { { group, children } };
		return node;
	}

	private static GSFRuleProperty Rule(string expression, int count, int current, bool satisfied)
	{
		GSFRuleProperty rule = new GSFRuleProperty();
		rule.childrenGroup = new Dictionary<string, List<GSFRuleProperty>>();
		rule.properties = new Dictionary<string, string>() { { "Expression", expression }, { "Count", count.ToString() }, { "CurrentCount", current.ToString() }, { "Satisfied", satisfied.ToString() }, { "Operator", ">=" } };
		return rule;
	}

	/// <summary>Hands an answer built here to a job's own response handler, as the session does.</summary>
	private static void Handle(object target, string handler, GSFUserService.GSFResponse body, GSFUserService.GSFRequest request, params object[] context)
	{
		GSFResponseMessage response = new GSFResponseMessage();
		response.Body = body;
		GSFRequestMessage sent = request == null ? null : new GSFRequestMessage(ServiceClass.UserServer, 0, request);
		target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, new object[] { null, response, sent, context });
	}
}
