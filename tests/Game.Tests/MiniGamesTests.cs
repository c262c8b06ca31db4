using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The mini-games as a user reaches them in Spring Bay from the host, through the shipped layouts
/// and data: each is loaded into its scene and left back to the zone.
/// </summary>
public class MiniGamesTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		// A mini-game keeps the player across its scene (MiniGameManager.PostSceneLoad).
		PlayerController.DontDestroy = false;
		mBoot.Dispose();
	}

	// Job 58: Angry Nix from the arcade's trigger: its start window, Start, its scene and screen in
	// the mini-game menu; the job frame's close leaves it back to the zone, and the server hears its end.
	[Fact]
	public void AngryNixStartsFromTheArcadeAndTheJobFramesCloseLeavesItBackToTheZone()
	{
		ToSpringBay();
		WorldBoot.Type("click-object MiniGame Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Knock the towers down with the cannon."), 200));
		Assert.Contains("Angry Nix", GameHost.ScreenText());
		WorldBoot.Type("click Start");
		Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState is AngryNixGameMiniGame && MiniGameServiceManager.Instance.currentGameId != null && GameObject.Find("loadingScreen") == null, 1500));
		// The game of the arcade's trigger, started on the server.
		Assert.Equal(new GSFOID(4, 30, 0, 5), MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout") != null && MiniGameManager.Instance.mLoadingMiniGameDone, 300));
		Assert.False(PlayerController.Instance.enabled);
		Assert.Contains("[CloseBTN]", GameHost.ScreenText());

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && USHUDInterface.IsVisible, 300));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(MiniGameManager.Instance.miniGameState);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout"));
		Assert.True(PlayerController.Instance.enabled);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
		Assert.False(UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout").visible);

		// The trigger opens its window again; Decline closes it and starts nothing.
		WorldBoot.Type("click-object MiniGame Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Decline]"), 200));
		WorldBoot.Type("click Decline");
		WorldBoot.RunUntil(() => false, 60);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.Null(GameObject.Find("_MiniGame"));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(GameObject.Find("loadingScreen"));
		Assert.True(USHUDInterface.IsVisible);
	}

	// Jobs 45, 54, 59, 60, 62: Skye offers a task for each of her games; its mini-game type names
	// the game class the manager enters in the game's scene (MiniGameManager.ClassFactory), and
	// quitting the task leaves the game back to the zone, ends it on the server, and she offers her
	// next task.
	[Fact]
	public void SkyesTasksEachEnterTheirGameAndAQuitTaskLeavesItForHerNextTask()
	{
		ToSpringBay();
		NPCController skye = null;
		Assert.True(WorldBoot.RunUntil(() => (skye = Npc("Skye")) != null, 600));
		Type[] games = { typeof(EggdropGameMiniGame), typeof(JumpGameMiniGame), typeof(TreasureHunterMinigame), typeof(ThrowingGameMiniGame), typeof(MarblesGameMiniGame) };
		for (int i = 0; i < games.Length; i++)
		{
			GSFOID quest = new GSFOID(4, 15, 0, 41 + i);
			Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == quest && !PlayerController.ignoreInput, 600));
			// What a click on her asks (NPCController.cs:842; the click's way, walked in the README).
			TaskController.Instance.AskTask(skye.quest);
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Accept]"), 300));
			WorldBoot.Type("click Accept");
			Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState != null && GameObject.Find("loadingScreen") == null && MiniGameServiceManager.Instance.currentGameId != null, 1500));
			Assert.IsType(games[i], MiniGameManager.Instance.miniGameState);
			Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);

			// What the job frame's close calls (TaskGUI.OnQuitTask).
			TaskController.Instance.QuitTask(TaskController.Instance.currentTask);
			Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && TaskController.Instance.currentTask == null, 300));
			Assert.Null(MiniGameManager.Instance.miniGameState);
			Assert.Null(MiniGameServiceManager.Instance.currentGameId);
			Assert.True(PlayerController.Instance.enabled);
		}
		// Each quit once, she offers her first again.
		Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == new GSFOID(4, 15, 0, 41), 600));
	}

	// Job 57: the car game from its trigger beside the arcade's: its game enters with the plays
	// left today, and the close sends its score as its end.
	[Fact]
	public void TheCarGameStartsFromItsTriggerWithThePlaysLeftAndItsCloseSendsItsEnd()
	{
		ToSpringBay();
		WorldBoot.Type("click-object Car Game Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Drive the track before the time runs out."), 200));
		WorldBoot.Type("click Start");
		Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState is CarGameMiniGame && MiniGameServiceManager.Instance.currentGameId != null && GameObject.Find("loadingScreen") == null, 1500));
		CarGameMiniGame car = (CarGameMiniGame)MiniGameManager.Instance.miniGameState;
		Assert.True(car.isStandAloneMode);
		Assert.NotNull(UIManager.Instance.root.FindWidget("root uiwidget Driving_Layout"));
		Assert.NotNull(MiniGameServiceManager.Instance.currentGameId);

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && USHUDInterface.IsVisible, 300));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget Driving_Layout"));
	}

	// Job 56: the prize wheel's stand in Spring Bay opens the wheel with the player's free spins (the
	// most held, then those left) and the spin's price from the world shop's store item; a free spin
	// stops on a slot, whose prize the window shows, and Collect spends the spin (the count one less,
	// the timer to the next running); with none left only a bought spin is offered, and the
	// purchase is refused; Close gives the controls back.
	[Fact]
	public void ThePrizeWheelsFreeSpinWinsItsPrizeAndCloseGivesTheControlsBack()
	{
		ToSpringBay();
		WorldBoot.RunUntil(() => false, 200);
		WorldBoot.Type("click-object Wheel Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Spin]"), 300));
		Assert.Contains("2\n2\n10\n[Spin]\n[Close]", GameHost.ScreenText());
		Assert.True(PlayerController.isPaused);

		for (int left = 1; left >= 0; left--)
		{
			WorldBoot.Type("click Spin");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Collect]"), 1500));
			Assert.Matches("\\[Spin\\]\\n(Speed Snack|Jump Snack|Straw Hat|Garden Bench)\\n\\[Collect\\]", GameHost.ScreenText());
			WorldBoot.Type("click Collect");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("2\n" + left + "\n10\n59:") && GameHost.ScreenText().Contains("[Close]"), 3000), GameHost.ScreenText());
		}
		Assert.Contains("[Buy Spin]", GameHost.ScreenText());
		Assert.DoesNotContain("[Spin]", GameHost.ScreenText());
		WorldBoot.Type("click Buy Spin");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Spin cannot be bought at this time"), 300));

		WorldBoot.Type("click Close");
		Assert.True(WorldBoot.RunUntil(() => !PlayerController.isPaused && USHUDInterface.IsVisible, 300));
		Assert.DoesNotContain("[Buy Spin]", GameHost.ScreenText());
	}

	// Job 55: the fishing rod from the dock, put on the player, turns the fishing mode on.
	[Fact]
	public void TheFishingRodPutOnThePlayerTurnsFishingOn()
	{
		ToSpringBay();
		Assert.False(FishingGameState.IsFishingGOEnabled());
		// Spring Bay folds the dock away (InventoryHiding.cs:7-15): the user unfolds it.
		WorldBoot.Type("click BtnMinDock");
		Assert.True(WorldBoot.RunUntil(() => !WindowManager.Instance.DockHidden && UIManager.Instance.root.FindWidget("Dock").GetScript<USTween>().tweener == null, 300));
		WorldBoot.Type("drag Grid Item2 to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => FishingGameState.IsFishingGOEnabled() && FishingGameState.FishingLoadingCountLeft() == 0, 300));
	}

	private static NPCController Npc(string name)
	{
		foreach (NPCController npc in UnityEngine.Object.FindObjectsOfType<NPCController>())
		{
			if (npc.npcEntityName == name) return npc;
		}
		return null;
	}

	private void ToSpringBay()
	{
		WorldBoot.Type("click ZoneBtn");
		Assert.True(WorldBoot.RunUntil(() => ZoneManager.Instance.currentZone != null && UnityEngine.Object.FindObjectOfType<StartMiniGameTrigger>() != null && GameObject.Find("LoadingScreen") == null && !PlayerController.ignoreInput, 1500));
	}
}
