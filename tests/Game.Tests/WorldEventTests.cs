using Xunit;

/// <summary>
/// The egg hunt, a world event, as a user reaches it: the HUD's world event root finds the started
/// hunt and its eggs after the login; in Spring Bay, inside its start window, the eggs lie out and
/// MobQuest_EggHunt_Layout shows its timer; a clicked egg counts, and the redeem window shows its
/// nine awards and spends a row's eggs.
/// </summary>
public class WorldEventTests : IClassFixture<WorldBoot>
{
	/// <summary>The egg's item id, which its spawned copies are named after (SpawnPoint.cs:67).</summary>
	private const string Egg = "289919226011976180";

	[Fact]
	public void InSpringBayTheEggHuntShowsItsTimerAClickedEggCountsAndTheEggsAreRedeemedInAWindowThatClosesBackToTheHud()
	{
		Assert.True(WorldBoot.RunUntil(() => Text("EventCounter") == "44", 600));
		// A hunt that an earlier session of this process spawned outlives its logout (the
		// controller stays; only the timer's end or leaving the zone clears it), and its eggs
		// would not come out again.
		if (QuestManager.Instance.GetActiveQuest(QuestType.WorldEvent).spawned) QuestManager.Instance.GetController(QuestType.WorldEvent).ClearActiveQuest();

		WorldBoot.ToSpringBay();
		Assert.True(WorldBoot.RunUntil(() => Eggs() == 3 && Widget("WorldEventTimer") != null && Widget("WorldEventTimer").visible, 600));
		Assert.Matches("^1?[0-9]:[0-5][0-9]$", Text("WorldEventTimer"));
		Assert.True(Widget("Bunny Time").visible);

		GameHost.TypeLine("click-object " + Egg);
		Assert.True(WorldBoot.RunUntil(() => Text("EventCounter") == "45" && Eggs() == 2, 300));

		// The redeem window: each row's three awards (GET_RULE_INFO, their names from the items'
		// texts); 45 eggs open the first row's button.
		GameHost.Click("WorldEventRedeem");
		Assert.True(WorldBoot.RunUntil(() => Widget("root WorldEventRedeemWindow_Layout").visible && GameHost.ScreenText().Contains("Straw Hat"), 300));
		string screen = GameHost.ScreenText();
		foreach (string award in new string[] { "Cake", "Lantern", "Sun Hat", "Red Shirt", "Blue Shirt", "Star Shirt", "Gold Shirt", "Garden Bench", "Straw Hat" }) Assert.Contains(award, screen);
		Assert.Equal("45", Text("EggsCollected"));
		Assert.True(((UIButton)Widget("RedeemBtn1")).GetState(UIButton.State.Enabled));
		Assert.False(((UIButton)Widget("RedeemBtn2")).GetState(UIButton.State.Enabled));

		// A redeem spends the row's eggs.
		GameHost.Click("RedeemBtn1");
		Assert.True(WorldBoot.RunUntil(() => Text("EggsCollected") == "0" && Text("EventCounter") == "0", 300));
		Assert.False(((UIButton)Widget("RedeemBtn1")).GetState(UIButton.State.Enabled));

		// Close hides the window and gives the HUD back.
		Assert.False(USHUDInterface.IsVisible);
		GameHost.Click("root WorldEventRedeemWindow_Layout/Close");
		Assert.True(WorldBoot.RunUntil(() => !Widget("root WorldEventRedeemWindow_Layout").visible && USHUDInterface.IsVisible, 300));
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
	}

	private static int Eggs()
	{
		int eggs = 0;
		foreach (LDItemBehaviour item in UnityEngine.Object.FindObjectsOfType<LDItemBehaviour>()) if (item.name == Egg) eggs++;
		return eggs;
	}

	private static string Text(string name)
	{
		UITextArea text = (UITextArea)Widget(name);
		return text == null ? null : text.text;
	}

	private static UIWidget Widget(string name)
	{
		return UIManager.Instance.root.FindWidget(name);
	}
}
