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
		world.RunUntil(() => Docked().Count > 0, 600);
	}

	// Job 22: Inventory & items
	[Fact]
	public void DockShowsThePlayersItemsAndEachFilterButtonNarrowsThemToItsCategory()
	{
		// The clothes (the shirt may be worn by now, which takes it out of the dock).
		Assert.Contains("Straw Hat", Docked());
		Assert.DoesNotContain("Speed Snack", Docked());
		Click("ConsumablesFilterBtn");
		Assert.True(Frames(() => Docked().Count == 1 && Docked()[0] == "Speed Snack"));	// the three snacks, one cell
		Click("YardFilterBtn");
		Assert.True(Frames(() => Docked().Count == 2 && Docked()[0] == "Garden Bench" && Docked()[1] == "Planter"));
		Click("HomeFilterBtn");
		Assert.True(Frames(() => Docked().Count == 2 && Docked()[0] == "Armchair" && Docked()[1] == "Cottage"));
		Click("PetFilterBtn");
		Assert.True(Frames(() => Docked().Contains("Straw Hat")));
	}

	// Job 23: Consumables & abilities; a second snack for the slot the first one holds asks first.
	[Fact]
	public void SnackFromTheDockShowsItsWindowThenItsTimerAndASecondOneForTheSameSlotAsksFirst()
	{
		Click("ConsumablesFilterBtn");
		Assert.True(Frames(() => Docked().Count == 1));
		Click("Grid Item0");
		Assert.True(Frames(() => GameHost.ScreenText().Contains("Speed Snack\nRuns you faster for five minutes.\n05:00\n[UseSnack]")));
		Click("UseSnack");
		Assert.True(Frames(() => Widget("Snack1") != null && Widget("Snack1").visible && Widget("Supersnack_Layout") == null, 600));
		Assert.Matches("0[45]:[0-9][0-9]", ((UILabel)Widget("Snack Time1")).text);
		Assert.True(Frames(() => GameHost.ScreenText().Contains("\n2\n[EmotesBtn]")));

		Click("Grid Item0");
		Assert.True(Frames(() => Widget("UseSnack") != null));
		Click("UseSnack");
		Assert.True(Frames(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 600));
		Assert.Equal("This Speed Snack will cancel the Super Snack you are enjoying right now. Do you still want to use it?", MessageDialogManager.Instance.GetCurrentMessage().GetMessage());
		MessageDialogManager.Instance.ClearQueue();
		Click("PetFilterBtn");
	}

	// Job 24: Dress-up; a shirt dragged onto its slot is worn, and the room's done button sends the outfit.
	[Fact]
	public void DressButtonOpensTheDressingRoomWhereAShirtDraggedOntoItsSlotIsWornAndSent()
	{
		Click("DressCharacter");
		Assert.True(Frames(() => Widget("DressYourZing_Layout") != null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.DressZing, 600));
		Assert.NotNull(GameObject.Find("DressAvatarView"));
		// The room borrows the HUD's grid, filtered to the clothes.
		Assert.True(Frames(() => Widget("DressYourZing_Layout").FindWidget("Inventory Grid") != null && Docked().Contains("Striped Shirt")));
		ItemBase shirt = InventoryManager.Instance.GetItemById(new GSFOID(4, 24, 0, 1));
		UIWidget cell = Widget("Inventory Grid").children.Find(c => c.GetScript<USInventoryItem>() != null && c.GetScript<USInventoryItem>().item == shirt);
		UIWidget slot = Widget("UpperBody Slot");
		Type("drag " + cell.name + " to UpperBody Slot");
		Assert.True(Frames(() => shirt.isWorn));
		Assert.Same(shirt.playerItem, DressAvatarManager.Instance.CurrentAttire.Clothes[new GSFOID(4, 4, 0, 8)]);
		Assert.Same(shirt, slot.FindWidget("DressedClothingIcon").GetScript<USInventoryItem>().item);

		AvatarAssets avatar = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
		// A free player's second outfit is the members' (USDressingAdvertizing); the first one's
		// button makes it, stores the worn shirt in it and wears it.
		Click("EmptySlot2");
		Assert.True(Frames(() => BillboardAdvertizingUIManager.Instance.visible && Widget("Collection").visible, 600));
		Click("CloseEstore");
		Assert.Null(avatar.outfits.GetOutfit(1));
		Click("EmptySlot1");
		Assert.True(Frames(() => avatar.outfits.GetOutfit(1) != null && avatar.outfits.GetOutfit(1).Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem, 600));
		Assert.True(Frames(() => avatar.currentlyWorn.Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem && avatar.gsfPlayerAvatar.outfitNo == 1));
		// The done button sends the worn clothes as the outfit; its answer stores them in outfit 1.
		Click("ClosetDone");
		Assert.True(Frames(() => avatar.outfits.GetOutfit(1) != null && avatar.outfits.GetOutfit(1).Clothes[new GSFOID(4, 4, 0, 8)] == shirt.playerItem, 600));
		// Nothing in the room's code closes it but a multiplayer quest (MultiplayerQuestController.cs:404).
		USDressingArea.DestroyDressingArea();
		Assert.True(Frames(() => Widget("DressYourZing_Layout") == null));
		// The grid is back in the HUD's InventoryFrame.
		Assert.Same(Widget("InventoryFrame"), Widget("Inventory Grid").parent);
	}

	// Job 25: World shop; an item above the player's level is locked with the code's reason.
	[Fact]
	public void ShopButtonOpensTheShopWhoseCategoriesAndPagesChangeTheItemsAndLockTheRoyalShirt()
	{
		Click("ShopBtn");
		Assert.True(Frames(() => GameHost.ScreenText().Contains("Star Shirt\n30\nRed Shirt\n40\nBlue Shirt\n60\nGold Shirt\n500\n1 of 2\n"), 600));
		Assert.Contains("Shirts\n", GameHost.ScreenText());

		Click("PageNextBTN");
		Assert.True(Frames(() => GameHost.ScreenText().Contains("Royal Shirt\n90\n2 of 2\n")));
		Assert.Contains("A shirt for the well travelled.\n90\n[BuyBTN]", GameHost.ScreenText());
		UIButton buy = (UIButton)Widget("BuyBTN");
		Assert.False(buy.GetState(UIButton.State.Enabled));
		Assert.Equal(string.Format(Localization.Instance.Get("LOC_WorldShop_ItemLocked"), 5), buy.tooltip);

		Click("Home");
		Assert.True(Frames(() => GameHost.ScreenText().Contains("Yard\n[SubBtn1]\nGarden Bench\n80\n1 of 1\n")));
		Assert.True(buy.GetState(UIButton.State.Enabled));
		Click("GreenDoneBTN");
		Assert.True(Frames(() => !USWorldShopManager.Instance.worldShopOpen && !Widget("WorldShop_Layout").visible));
	}

	// Job 28: Premium store; its plans end at the store's refusal.
	[Fact]
	public void SubscribeOpensTheFreePlayStoreWhosePlanButtonEndsAtTheRefusal()
	{
		Click("Subscribe BTN");
		Assert.True(Frames(() => GameHost.ScreenText().Contains("Members chat with their friends in private.\n[Subscribe]\n[CloseEstore]\n")));
		Click("Subscribe");
		Assert.True(Frames(() => Widget("PlanBuyButton") != null && Widget("Steam_Layout").visible, 600));
		Click("PlanBuyButton");
		Assert.True(Frames(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 600));
		Click("OK");
		Click("SteamStoreClose");
		Assert.True(Frames(() => !Widget("Steam_Layout").visible && MessageDialogManager.Instance.GetCurrentMessage() == null));
	}

	/// <summary>The names of the dock's items, from the grid's cells.</summary>
	private static List<string> Docked()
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

	internal static void Click(string name)
	{
		Type("click " + name);
	}

	/// <summary>Types a host console line and runs the frames its steps take.</summary>
	internal static void Type(string line)
	{
		GameHost.TypeLine(line);
		Frames(() => !GameHost.Typing, 100);
		PlayerLoop.Frame();
	}

	internal static bool Frames(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			GameHost.Step();
			System.Threading.Thread.Sleep(2);
		}
		if (!done()) Console.WriteLine("ItemsShopsTests screen:\n" + GameHost.ScreenText());
		return done();
	}
}

/// <summary>
/// Trading, from a boot of its own: the world's other player is met in Spring Bay (after the
/// dressing room of the tests above, the zone's player has no PlayerController and Bud is never
/// made; see the notes).
/// </summary>
public class ItemsShopsTradingTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		mBoot.Dispose();
	}

	// Job 28 (trading): a free player's Trade on Bud's menu is the members' advert; behind that
	// gate, the session it would start invites Bud, whose joining opens the trading window.
	[Fact]
	public void TradeOnBudsMenuIsTheMembersAdvertAndBehindItTheSessionOpensTheTradingWindow()
	{
		GSFOID bud = ZonesPeopleTests.Bud;
		ItemsShopsTests.Click("ZoneBtn");
		Assert.True(ItemsShopsTests.Frames(() => ZoneManager.Instance.currentZone != null && ZonesPeopleTests.Landed() && PlayerInstancesManager.Instance.GetSyncPlayer(bud.ToLong()) != null, 3000));
		ItemsShopsTests.Type("click-object Bud");
		Assert.True(ItemsShopsTests.Frames(() => ItemsShopsTests.Widget("Trade") != null));
		ItemsShopsTests.Click("Trade");
		Assert.True(ItemsShopsTests.Frames(() => BillboardAdvertizingUIManager.Instance.visible && ItemsShopsTests.Widget("TradingRocks").visible));
		ItemsShopsTests.Click("CloseEstore");
		Assert.Null(ItemsShopsTests.Widget("Trading_Layout"));

		// What PlayerToPlayerRadialMenu.Trade calls for a member with a member: the trading post's
		// player quest, Bud invited to it.
		TradingManager.Instance.StartTradingSession(bud);
		ClientLFGManager lfg = (ClientLFGManager)typeof(TradingManager).GetField("mLfgManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TradingManager.Instance);
		Assert.True(ItemsShopsTests.Frames(() => lfg.playerQuestId != null));
		// Bud's joining, as NotifyManager hands it on (no code here receives the server's push of it).
		Notification joined = new Notification(ClientManager.Instance.player.oid);
		joined.fromPlayerId = bud;
		joined.objectId = lfg.playerQuestId;
		NotificationService<Notification>.Notify("MinPlayersToStartEvent", joined);
		Assert.True(ItemsShopsTests.Frames(() => TradingManager.Instance.uiOpen && ItemsShopsTests.Widget("Trading_Layout") != null, 600));
		Assert.Contains("Player\nBud\nDrop an item here\n", GameHost.ScreenText());
		ItemsShopsTests.Click("TradingCancelled");
		Assert.True(ItemsShopsTests.Frames(() => !TradingManager.Instance.uiOpen, 600));
	}
}
