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

	// The mini-games' framework and Angry Nix: from the arcade's trigger its start window, Start,
	// its scene, seen through the game's own camera, and its screen in the mini-game menu; the job
	// frame's close leaves it back to the zone, and the server hears its end.
	[Fact]
	public void AngryNixStartsFromTheArcadeAndTheJobFramesCloseLeavesItBackToTheZone()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		WorldBoot.Type("click-object MiniGame Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Knock the towers down with the cannon."), 200));
		Assert.Contains("Angry Nix", GameHost.ScreenText());
		WorldBoot.Type("click Start");
		Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState is AngryNixGameMiniGame && MiniGameServiceManager.Instance.currentGameId != null && GameObject.Find("loadingScreen") == null, 1500));
		// The game of the arcade's trigger, started on the server.
		Assert.Equal(new GSFOID(4, 30, 0, 5), MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.True(WorldBoot.RunUntil(() => CameraManager.Instance.activeCamera != null && CameraManager.Instance.activeCamera.name == "_MiniGameCamera", 300));
		Assert.Same(CameraManager.Instance.activeCamera, Camera.main);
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

	// The mini-games' framework and Skye's games (egg drop, the jump game, the treasure hunter,
	// throwing, marbles): she offers a task for each of her games; its mini-game type names the game
	// class the manager enters in the game's scene (MiniGameManager.ClassFactory), and the job
	// frame's close quits the task, which leaves the game back to the zone and ends it on the
	// server, and she offers her next task.
	[Fact]
	public void SkyesTasksEachEnterTheirGameAndAQuitTaskLeavesItForHerNextTask()
	{
		NPCController skye = null;
		WorldBoot.ToSpringBay(() => (skye = WorldBoot.Npc("Skye")) != null);
		// She stands to the pet's right: the pet turns to her.
		WorldBoot.Type("stick right 1 0 1");
		Type[] games = { typeof(EggdropGameMiniGame), typeof(JumpGameMiniGame), typeof(TreasureHunterMinigame), typeof(ThrowingGameMiniGame), typeof(MarblesGameMiniGame) };
		for (int i = 0; i < games.Length; i++)
		{
			GSFOID quest = new GSFOID(4, 15, 0, 41 + i);
			Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == quest && !PlayerController.ignoreInput, 600));
			WorldBoot.Type("click-object NPC_Skye");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Accept]"), 300), GameHost.ScreenText());
			WorldBoot.Type("click Accept");
			Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState != null && GameObject.Find("loadingScreen") == null && MiniGameServiceManager.Instance.currentGameId != null, 1500));
			Assert.IsType(games[i], MiniGameManager.Instance.miniGameState);
			Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);

			WorldBoot.Type("click CloseBTN");
			Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && TaskController.Instance.currentTask == null, 300), GameHost.ScreenText());
			Assert.Null(MiniGameManager.Instance.miniGameState);
			Assert.Null(MiniGameServiceManager.Instance.currentGameId);
			Assert.True(PlayerController.Instance.enabled);
			// The talk left the pet in front of her, hiding her: it turns a little to the left, and she
			// shows beside it.
			WorldBoot.Type("stick right -1 0 0.3");
		}
		// Each quit once, she offers her first again.
		Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == new GSFOID(4, 15, 0, 41), 600));
	}

	// Car driving: the car game from its trigger beside the arcade's: its game enters with the
	// plays left today, and the close sends its score as its end.
	[Fact]
	public void TheCarGameStartsFromItsTriggerWithThePlaysLeftAndItsCloseSendsItsEnd()
	{
		WorldBoot.ToSpringBay(TriggersStand);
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

	// The prize wheel: its stand in Spring Bay opens the wheel with the player's free spins (the
	// most held, then those left) and the spin's price from the world shop's store item; a free spin
	// stops on a slot, whose prize the window shows, and Collect spends the spin (the count one less,
	// the timer to the next running); with none left only a bought spin is offered, and the
	// purchase is refused; Close gives the controls back.
	[Fact]
	public void ThePrizeWheelsFreeSpinWinsItsPrizeAndCloseGivesTheControlsBack()
	{
		WorldBoot.ToSpringBay(TriggersStand);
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

	// Fishing: the fishing rod from the dock, put on the player, turns the fishing mode on.
	[Fact]
	public void TheFishingRodPutOnThePlayerTurnsFishingOn()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		Assert.False(FishingGameState.IsFishingGOEnabled());
		// Spring Bay folds the dock away (InventoryHiding.cs:7-15): the user unfolds it.
		WorldBoot.Type("click BtnMinDock");
		Assert.True(WorldBoot.RunUntil(() => !WindowManager.Instance.DockHidden && UIManager.Instance.root.FindWidget("Dock").GetScript<USTween>().tweener == null, 300));
		WorldBoot.Type("drag Grid Item2 to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => FishingGameState.IsFishingGOEnabled() && FishingGameState.FishingLoadingCountLeft() == 0, 300));
	}

	/// <summary>Spring Bay's mini-game triggers stand in the zone.</summary>
	private static bool TriggersStand()
	{
		return UnityEngine.Object.FindObjectOfType<StartMiniGameTrigger>() != null;
	}
}
