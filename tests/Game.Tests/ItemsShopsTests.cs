using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Items and shops as a user reaches them: the host boots into the yard against the stand-in
/// server (its data.json), the user logs in (WorldBoot), then clicks the HUD's buttons and the
/// shipped layouts' widgets. Each test leaves the screens as it found them; the world logs out at
/// the end.
/// </summary>
public class ItemsShopsTests : IClassFixture<WorldBoot>
{
	public ItemsShopsTests(WorldBoot world)
	{
		// The inventory comes after the HUD shows.
		WorldBoot.RunUntil(() => Docked().Count > 0, 600);
	}

	// Inventory and items: the dock's filters.
	[Fact]
	public void DockShowsThePlayersItemsAndEachFilterButtonNarrowsThemToItsCategory()
	{
		// The clothes (the shirt may be worn by now, which takes it out of the dock).
		Assert.Contains("Straw Hat", Docked());
		Assert.DoesNotContain("Speed Snack", Docked());
		WorldBoot.Type("click ConsumablesFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Count == 2 && Docked()[1] == "Speed Snack"));	// its three snacks, one cell
		WorldBoot.Type("click YardFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Count == 2 && Docked()[0] == "Garden Bench" && Docked()[1] == "Planter"));
		WorldBoot.Type("click HomeFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Count == 2 && Docked()[0] == "Armchair" && Docked()[1] == "Cottage"));
		WorldBoot.Type("click PetFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Contains("Straw Hat")));
	}

	// Consumables and abilities: a snack from the dock; the other snack for the slot the first one
	// holds asks first, then takes its place, and the snack bar's cancel takes it off.
	[Fact]
	public void SnackFromTheDockShowsItsWindowThenItsTimerAndASecondOneForTheSameSlotAsksFirst()
	{
		WorldBoot.Type("click ConsumablesFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Count == 2));
		WorldBoot.Type("click Grid Item0");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Speed Snack\nRuns you faster for five minutes.\n05:00\n[UseSnack]")));
		WorldBoot.Type("click UseSnack");
		Assert.True(WorldBoot.RunUntil(() => Widget("Snack1") != null && Widget("Snack1").visible && Widget("Supersnack_Layout") == null, 600));
		Assert.Matches("0[45]:[0-9][0-9]", ((UILabel)Widget("Snack Time1")).text);
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("\n2\n[EmotesBtn]")));

		WorldBoot.Type("click Grid Item1");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Jump Snack\nHops you higher for five minutes.\n05:00\n[UseSnack]")));
		WorldBoot.Type("click UseSnack");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 600));
		Assert.Equal("This Jump Snack will cancel the Super Snack you are enjoying right now. Do you still want to use it?", MessageDialogManager.Instance.GetCurrentMessage().GetMessage());
		WorldBoot.Type("click Confirm");
		// The jump snack is worn (one of its two left) once the question's window has faded out.
		Assert.True(WorldBoot.RunUntil(() => Widget("root widget UI_Confirmation_Window") == null && InventoryManager.Instance.GetItemById(new GSFOID(4, 24, 0, 27)).playerItem.quantity == 1, 600));
		WorldBoot.Type("click Snack1");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Jump Snack\nHops you higher for five minutes.\n") && Widget("CancelSnack") != null, 600));
		// The cancel goes to the server, whose word that the snack is off comes with the next heartbeat.
		WorldBoot.Type("click CancelSnack");
		Assert.True(WorldBoot.RunUntil(() => !Widget("Snack1").visible, 2400));
		WorldBoot.Type("click PetFilterBtn");
	}

	// Dress-up: the room shows the pet through its own camera; a shirt dragged onto its slot is
	// worn, and the room's done button sends the outfit and closes the room.
	[Fact]
	public void DressButtonOpensTheDressingRoomWhereAShirtDraggedOntoItsSlotIsWornAndSent()
	{
		WorldBoot.Type("click ConsumablesFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => Docked().Contains("Speed Snack")));
		WorldBoot.Type("click DressCharacter");
		Assert.True(WorldBoot.RunUntil(() => Widget("DressYourZing_Layout") != null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.DressZing, 600));
		Assert.NotNull(GameObject.Find("DressAvatarView"));
		// The room's camera is the one the world is seen through, the pet in front of it.
		Camera room = null;
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("DressingCamera") != null && (room = GameObject.Find("DressingCamera").GetComponent<Camera>()) == CameraManager.Instance.activeCamera, 600));
		Assert.Same(room, Camera.main);
		Assert.True(room.WorldToScreenPoint(PlayerController.Instance.transform.position).z > 0f);
		// The room borrows the HUD's grid, filtered to the clothes whatever the HUD's filter was.
		Assert.True(WorldBoot.RunUntil(() => Widget("DressYourZing_Layout").FindWidget("Inventory Grid") != null && Docked().Contains("Striped Shirt") && !Docked().Contains("Speed Snack")));
		ItemBase shirt = InventoryManager.Instance.GetItemById(new GSFOID(4, 24, 0, 1));
		UIWidget cell = Widget("Inventory Grid").children.Find(c => c.GetScript<USInventoryItem>() != null && c.GetScript<USInventoryItem>().item == shirt);
		UIWidget slot = Widget("UpperBody Slot");
		WorldBoot.Type("drag " + cell.name + " to UpperBody Slot");
		Assert.True(WorldBoot.RunUntil(() => shirt.isWorn));
		Assert.Same(shirt.playerItem, DressAvatarManager.Instance.CurrentAttire.Clothes[new GSFOID(4, 4, 0, 8)]);
		Assert.Same(shirt, slot.FindWidget("DressedClothingIcon").GetScript<USInventoryItem>().item);

		AvatarAssets avatar = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
		// A free player's second outfit is the members' (USDressingAdvertizing); the first one's
		// button makes it, stores the worn shirt in it and wears it.
		WorldBoot.Type("click EmptySlot2");
		Assert.True(WorldBoot.RunUntil(() => BillboardAdvertizingUIManager.Instance.visible && Widget("Collection").visible, 600));
		WorldBoot.Type("click CloseEstore");
		Assert.Null(avatar.outfits.GetOutfit(1));
		WorldBoot.Type("click EmptySlot1");
		Assert.True(WorldBoot.RunUntil(() => avatar.outfits.GetOutfit(1) != null && avatar.outfits.GetOutfit(1).Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem, 600));
		Assert.True(WorldBoot.RunUntil(() => avatar.currentlyWorn.Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem && avatar.gsfPlayerAvatar.outfitNo == 1));
		// The done button sends the worn clothes as the outfit; its answer stores them in outfit 1,
		// and the room closes: the HUD and the player take input again.
		WorldBoot.Type("click ClosetDone");
		Assert.True(WorldBoot.RunUntil(() => avatar.outfits.GetOutfit(1) != null && avatar.outfits.GetOutfit(1).Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem, 600));
		Assert.True(WorldBoot.RunUntil(() => Widget("DressYourZing_Layout") == null, 600));
		Assert.NotEqual((uint)UIWidget.EventHandling.None, USHUDInterface.Instance.owner.eventHandling);
		Assert.False(PlayerController.ignoreInput);
		// The player's own avatar stays the active one, which the next zone keeps (LoadAvatarCommand.cs:43).
		Assert.NotNull(AvatarManager.Instance.activeAvatarObject.GetComponent<PlayerController>());
		// The grid is back in the HUD's InventoryFrame.
		Assert.Same(Widget("InventoryFrame"), Widget("Inventory Grid").parent);
	}

	// The world shop: it knows the player's coins and points, a buy is refused with the code's
	// message, an item priced in points the player lacks opens the Estore link (the web page's), and
	// an item above the player's level is locked with the code's reason.
	[Fact]
	public void ShopButtonOpensTheShopWhoseCategoriesAndPagesChangeTheItemsAndLockTheRoyalShirt()
	{
		WorldBoot.Type("click ShopBtn");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Star Shirt\n30\nRed Shirt\n40\nBlue Shirt\n60\nGold Shirt\n500\n1 of 2\n"), 600));
		Assert.Contains("Shirts\n", GameHost.ScreenText());
		Assert.True(WorldBoot.RunUntil(() => USWorldShopManager.Instance.playerNormalMoney == 150 && USWorldShopManager.Instance.playerRealMoney == 20));
		Assert.Contains("screen /OpenUI/WorldShop", Analytics.gua.hits);

		WorldBoot.Type("click MerchandiseGrid/Item 2");
		WorldBoot.Type("click BuyBTN");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("The product you want to buy is not enabled for purchase. Please try again later.\n"), 600));
		Assert.True(WorldBoot.RunUntil(() => Widget("root widget UI_Timed_Warning_Window") == null, 600));
		string opened = null;
		Application.RegisterLogCallback((text, stack, type) => { if (text.StartsWith("Application.OpenURL ")) opened = text; });
		WorldBoot.Type("click MerchandiseGrid/Item 1");
		WorldBoot.Type("click BuyBTN");
		Application.RegisterLogCallback(null);
		Assert.StartsWith("Application.OpenURL http://127.0.0.1:", opened);
		Assert.Contains("/estore.html?", opened);

		WorldBoot.Type("click PageNextBTN");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Royal Shirt\n90\n2 of 2\n")));
		Assert.Contains("A shirt for the well travelled.\n90\n[BuyBTN]", GameHost.ScreenText());
		UIButton buy = (UIButton)Widget("BuyBTN");
		Assert.False(buy.GetState(UIButton.State.Enabled));
		Assert.Equal(string.Format(Localization.Instance.Get("LOC_WorldShop_ItemLocked"), 5), buy.tooltip);

		WorldBoot.Type("click Home");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Yard\n[SubBtn1]\nGarden Bench\n80\n1 of 1\n")));
		Assert.True(buy.GetState(UIButton.State.Enabled));
		WorldBoot.Type("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => !USWorldShopManager.Instance.worldShopOpen && !Widget("WorldShop_Layout").visible));
	}

	// The premium store: its plans end at the store's refusal.
	[Fact]
	public void SubscribeOpensTheFreePlayStoreWhosePlanButtonEndsAtTheRefusal()
	{
		WorldBoot.Type("click Subscribe BTN");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Members chat with their friends in private.\n[Subscribe]\n[CloseEstore]\n")));
		WorldBoot.Type("click Subscribe");
		Assert.True(WorldBoot.RunUntil(() => Widget("PlanBuyButton") != null && Widget("Steam_Layout").visible, 600));
		WorldBoot.Type("click PlanBuyButton");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 600));
		// The purchase the server refuses reports no order and the store's connection error.
		Assert.Equal(Localization.Instance.Get("LOC_Steam_Connection_Error"), MessageDialogManager.Instance.GetCurrentMessage().GetMessage());
		WorldBoot.Type("click OK");
		WorldBoot.Type("click SteamStoreClose");
		Assert.True(WorldBoot.RunUntil(() => !Widget("Steam_Layout").visible && MessageDialogManager.Instance.GetCurrentMessage() == null));
	}

	/// <summary>The names of the dock's items, from the grid's cells.</summary>
	internal static List<string> Docked()
	{
		List<string> names = new List<string>();
		UIWidget grid = Widget("Inventory Grid");
		if (grid.children == null) return names;
		foreach (UIWidget cell in grid.children)
		{
			USInventoryItem item = cell.GetScript<USInventoryItem>();
			if (item != null) names.Add(item.item.playerItem.item.localizedName);
		}
		names.Sort();
		return names;
	}

	internal static UIWidget Widget(string name)
	{
		return UIManager.Instance.root.FindWidget(name.EndsWith("_Layout") ? "root uiwidget " + name : name);
	}
}

/// <summary>
/// Trading, from a boot of its own: the world's other player is met in Spring Bay.
/// </summary>
public class ItemsShopsTradingTests : IClassFixture<WorldBoot>
{
	// Trading: a free player's Trade on Bud's menu is the members' advert; behind that gate, the
	// session it would start invites Bud, whose joining opens the trading window.
	[Fact]
	public void TradeOnBudsMenuIsTheMembersAdvertAndBehindItTheSessionOpensTheTradingWindow()
	{
		GSFOID bud = ZonesPeopleTests.Bud;
		WorldBoot.ToSpringBay(() => PlayerInstancesManager.Instance.GetSyncPlayer(bud.ToLong()) != null);
		WorldBoot.Type("click-object Bud");
		Assert.True(WorldBoot.RunUntil(() => ItemsShopsTests.Widget("Trade") != null));
		WorldBoot.Type("click Trade");
		Assert.True(WorldBoot.RunUntil(() => BillboardAdvertizingUIManager.Instance.visible && ItemsShopsTests.Widget("TradingRocks").visible));
		WorldBoot.Type("click CloseEstore");
		Assert.Null(ItemsShopsTests.Widget("Trading_Layout"));

		// What PlayerToPlayerRadialMenu.Trade calls for a member with a member: the trading post's
		// player quest, Bud invited to it.
		TradingManager.Instance.StartTradingSession(bud);
		ClientLFGManager lfg = (ClientLFGManager)typeof(TradingManager).GetField("mLfgManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TradingManager.Instance);
		Assert.True(WorldBoot.RunUntil(() => lfg.playerQuestId != null));
		// Bud's joining, as NotifyManager hands it on (no code here receives the server's push of it).
		Notification joined = new Notification(ClientManager.Instance.player.oid);
		joined.fromPlayerId = bud;
		joined.objectId = lfg.playerQuestId;
		NotificationService<Notification>.Notify("MinPlayersToStartEvent", joined);
		Assert.True(WorldBoot.RunUntil(() => TradingManager.Instance.uiOpen && ItemsShopsTests.Widget("Trading_Layout") != null, 600));
		Assert.Contains("Player\nBud\nDrop an item here\n", GameHost.ScreenText());
		WorldBoot.Type("click TradingCancelled");
		Assert.True(WorldBoot.RunUntil(() => !TradingManager.Instance.uiOpen, 600));
	}
}

/// <summary>
/// Sandy's store, from a boot of its own: it stands in Spring Bay, and the trip there would leave
/// the yard's tests above elsewhere.
/// </summary>
public class ItemsShopsNPCStoreTests : IClassFixture<WorldBoot>
{
	// NPC stores: her stall opens her store with its items and prices, and a buy there is refused
	// with the code's message.
	[Fact]
	public void SandysStallOpensHerStoreWithItsItemsAndABuyThereIsRefused()
	{
		WorldBoot.ToSpringBay(() => GameObject.Find("Sandy Store") != null);
		WorldBoot.Type("click-object Sandy Store");
		Assert.True(WorldBoot.RunUntil(() => ItemsShopsTests.Widget("NPCStore_Layout") != null && ItemsShopsTests.Widget("NPCStore_Layout").visible, 600));
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Fresh from the bay. Have a look!\n") && GameHost.ScreenText().Contains("Cake\n15\nLantern\n35\n1 of 1\n"), 600));
		WorldBoot.Type("click MerchandiseGrid/Item 2");
		WorldBoot.Type("click BuyBTN");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Thank you!\n") && GameHost.ScreenText().Contains("The product you want to buy is not enabled for purchase. Please try again later.\n"), 600));
		WorldBoot.Type("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => ItemsShopsTests.Widget("NPCStore_Layout") == null, 600));
	}
}

/// <summary>
/// Recycling, from a boot of its own: the clothes it sells back are gone from the dock for the
/// yard's tests above.
/// </summary>
public class ItemsShopsRecycleTests : IClassFixture<WorldBoot>
{
	// Inventory and items: the recycle button's mode lasts until a click off the dock's items; an
	// item clicked in it is asked about at the server's price, and a yes sells it back and takes it
	// off the dock.
	[Fact]
	public void SellingThenAnItemAsksAtTheServersPriceAndAYesTakesItOffTheDock()
	{
		Assert.True(WorldBoot.RunUntil(() => ItemsShopsTests.Widget("Grid Item0") != null, 600));
		foreach (string name in new string[] { "Striped Shirt", "Straw Hat" })
		{
			WorldBoot.Type("click Selling");
			Assert.True(USRecycleItem.IsInRecycleMode);
			WorldBoot.Type("click Grid Item0");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Recycle " + name + " for " + (name == "Striped Shirt" ? 10 : 5) + "?\n[Confirm]\nYes\n"), 600));
			Assert.True(USRecycleItem.IsInRecycleMode);
			WorldBoot.Type("click Confirm");
			Assert.True(WorldBoot.RunUntil(() => !ItemsShopsTests.Docked().Contains(name), 600));
			Assert.False(USRecycleItem.IsInRecycleMode);
		}
		Assert.Equal(new List<string>() { "Fishing Rod" }, ItemsShopsTests.Docked());
	}
}

/// <summary>
/// The rules items and shops rest on, each through its own manager on the engine stand-in, with
/// the stand-in server answering where one calls a service: outfits, a snack's ability, an NPC
/// store's order, the home shop's items, a locked item's reason, received gifts and a trade's
/// items. Each test starts and ends on an empty world.
/// </summary>
public class ItemsShopsServicesTests : IDisposable
{
	public ItemsShopsServicesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Dress-up, avatar and outfits: the outfits come from the server, and equipping tells each item at once.
	[Fact]
	public void OutfitsComeFromTheServerAndEquippingTellsEachItemAtOnce()
	{
		GameTestSupport.Connect();
		GSFOID avatar = new GSFOID(4, 11, 0, 1);
		List<GSFPlayerAvatarOutfit> outfits = GameTestSupport.Await<List<GSFPlayerAvatarOutfit>>("OutfitsEvent", () => OutfitsManager.Instance.GetOutfits(avatar, new GSFOID(4, 1, 1, 1), true));
		GSFPlayerAvatarOutfit outfit = Assert.Single(outfits);
		Assert.Equal(avatar, outfit.playerAvatarId);
		Assert.Equal((short)1, outfit.outfitNo);

		GSFOID hat = new GSFOID(4, 7, 0, 5), scarf = new GSFOID(4, 7, 0, 6);
		List<string> equipped = new List<string>();
		CallbackDelegate<bool> onHat = on => equipped.Add("hat " + on), onScarf = on => equipped.Add("scarf " + on);
		NotificationService<bool>.AddListener("Equip" + hat, onHat);
		NotificationService<bool>.AddListener("Equip" + scarf, onScarf);
		try
		{
			GameTestSupport.Await<GSFAddOutfitItemsSvc.GSFResponse>("AddOutfitItemsEvent", () => OutfitsManager.Instance.AddOutfitItems(outfit.oid, new List<GSFOID> { hat, scarf }, new List<GSFOID> { new GSFOID(4, 30, 0, 1), new GSFOID(4, 30, 0, 2) }));
			GameTestSupport.Await<GSFRemoveOutfitItemsSvc.GSFResponse>("RemoveOutfitItemsEvent", () => OutfitsManager.Instance.RemoveOutfitItems(outfit.oid, new List<GSFOID> { scarf }));
		}
		finally
		{
			NotificationService<bool>.RemoveListener("Equip" + hat, onHat);
			NotificationService<bool>.RemoveListener("Equip" + scarf, onScarf);
		}
		Assert.Equal(new[] { "hat True", "scarf True", "scarf False" }, equipped);
	}

	// Consumables and abilities: an ability snack reads its properties and speeds up the player.
	[Fact]
	public void AbilitySnackReadsItsPropertiesAndSpeedsUpThePlayer()
	{
		string dir = GameTestSupport.TempFiles("rocket.txt", "Property = \"RunSpeed:2.5\"\nProperty = \"JumpConstant:1\"\nProperty = \"Colour:red\"\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		try
		{
			GameObject player = new GameObject("Player");
			player.AddComponent<Rigidbody>();
			PlayerController controller = player.AddComponent<PlayerController>();
			float runSpeed = controller.runSpeed, jump = controller.jumpForceConstant;

			GSFAsset text = new GSFAsset();
			text.cdnId = "rocket.txt";
			GSFPlayerItem snack = new GSFPlayerItem();
			snack.item = new GSFItem();
			snack.item.assetMap = new Dictionary<string, List<GSFAsset>> { { "Text", new List<GSFAsset> { text } } };
			ConsumableItemsManager.Instance.ApplyAbilityToPlayer(snack);

			Assert.True(GameTestSupport.RunUntil(() => ConsumableItemsManager.Instance.activePlayerState != null));
			Assert.Equal(2.5f, ConsumableItemsManager.Instance.activePlayerState.runSpeed);
			Assert.Null(ConsumableItemsManager.Instance.activePlayerState.playerMass);
			Assert.Equal(runSpeed + 2.5f, controller.runSpeed);
			Assert.Equal(jump + 1f, controller.jumpForceConstant);
		}
		finally
		{
			GameSettings.assetDeliveryURL = deliveryURL;
			ConsumableItemsManager.Instance.CleanUp();
			System.IO.Directory.Delete(dir, true);
		}
	}

	// NPC stores: the store sorts by lock level and reloads when the relationship level moves.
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
		GameTestSupport.Handle(store, "ListStoreInventoryResponseHandler", new GSFGetAllStoreItemsSvc.GSFResponse() { storeItems = new List<GSFStoreItem>() { high, low, open } }, null);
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

	// The home shop lists the items of the store found for its NPC.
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

	// Tasks and quests: the reason a locked item gives lists the unmet rules of each unmet rule set.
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

	// Gifting: the received gifts split into the system's and the players' piles.
	[Fact]
	public void ReceivedGiftsSplitIntoSystemAndPlayerPiles()
	{
		GameTestSupport.Connect();
		List<GSFPlayerGift> playerGifts = null;
		CallbackDelegate<List<GSFPlayerGift>> onGifts = delegate(List<GSFPlayerGift> gifts) { playerGifts = gifts; };
		NotificationService<List<GSFPlayerGift>>.AddListener("GetPlayerReceivedGiftsEvent", onGifts);
		GiftingSvcManager.Instance.GetPlayerReceivedGifts(GSFPlayerGiftAction.UNOPENED, null);

		Assert.True(GameTestSupport.RunUntil(() => playerGifts != null));
		NotificationService<List<GSFPlayerGift>>.RemoveListener("GetPlayerReceivedGiftsEvent", onGifts);
		// The gift an NPC gave goes to the system pile; the one a player gave to the player pile.
		Assert.Equal(new GSFOID(4, 64, 0, 1), playerGifts[0].oid);
		Assert.Equal(1, GiftingSvcManager.Instance.numPlayerReceivedGifts);
		Assert.Equal(1, GiftingSvcManager.Instance.numSystemReceivedGifts);
	}

	// Trading: the partner's item is fetched and cached in the trade's quest.
	[Fact]
	public void TradingFetchesAndCachesThePartnersItemInTheTradeQuest()
	{
		GameTestSupport.Connect();
		ClientLFGManager lfg = new ClientLFGManager();
		GSFQuest quest = null;
		// The trading post's quest, then a player quest of it for the two traders.
		lfg.GetLFGContext(null, "Location.Trading.TradingPost", delegate(GSFQuest q, GSFOID id) { quest = q; });
		Assert.True(GameTestSupport.RunUntil(() => quest != null));
		Assert.Equal(new GSFOID(4, 53, 0, 9), lfg.playerQuestId);

		TradingServicesManager trading = new TradingServicesManager();
		trading.Initialize(lfg);
		GSFSynchronizableObject fetched = null;
		GSFOID item = new GSFOID(4, 55, 0, 300);
		trading.GetItem(item, delegate(GSFSynchronizableObject o, object data) { fetched = o; }, null);
		Assert.True(GameTestSupport.RunUntil(() => fetched != null));
		Assert.Equal(item, fetched.instanceID);
		Assert.Same(fetched, trading.GetCachedItem(item));
		Assert.Null(trading.GetCachedItem(new GSFOID(4, 55, 0, 301)));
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
}
