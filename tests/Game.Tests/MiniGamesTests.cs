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
		mBoot.Type("click-object MiniGame Trigger");
		Assert.True(RunUntil(() => GameHost.ScreenText().Contains("Knock the towers down with the cannon."), 200));
		mBoot.Type("click Start");
		Assert.True(RunUntil(() => MiniGameManager.Instance.mLoadingMiniGameDone && GameObject.Find("loadingScreen") == null, 1500));
		Assert.NotNull(MiniGameServiceManager.Instance.currentGameId);
		Assert.NotNull(UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout"));
		Assert.IsType<AngryNixGameMiniGame>(MiniGameManager.Instance.miniGameState);
		Assert.False(PlayerController.Instance.enabled);
		Assert.Contains("[CloseBTN]", GameHost.ScreenText());

		// The first click closes the game's instructions (BaseMiniGameUI.OnMouseClick), the next
		// one reaches the job frame's close.
		mBoot.Type("click CloseBTN");
		Assert.False(UIManager.Instance.root.FindWidget("Instructions").visible);
		Assert.NotNull(MiniGameManager.Instance.miniGameState);
		mBoot.Type("click CloseBTN");
		Assert.True(RunUntil(() => GameObject.Find("_MiniGame") == null && USHUDInterface.IsVisible, 300));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(MiniGameManager.Instance.miniGameState);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout"));
		Assert.True(PlayerController.Instance.enabled);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
		Assert.False(UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout").visible);

		// The trigger opens its window again; Decline closes it and starts nothing.
		mBoot.Type("click-object MiniGame Trigger");
		Assert.True(RunUntil(() => GameHost.ScreenText().Contains("[Decline]"), 200));
		mBoot.Type("click Decline");
		RunUntil(() => false, 60);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.Null(GameObject.Find("_MiniGame"));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(GameObject.Find("loadingScreen"));
		Assert.True(USHUDInterface.IsVisible);
	}

	private void ToSpringBay()
	{
		mBoot.Type("click ZoneBtn");
		Assert.True(RunUntil(() => ZoneManager.Instance.currentZone != null && UnityEngine.Object.FindObjectOfType<StartMiniGameTrigger>() != null && GameObject.Find("LoadingScreen") == null && !PlayerController.ignoreInput, 1500));
	}

	private bool RunUntil(Func<bool> done, int frames)
	{
		return mBoot.RunUntil(done, frames);
	}
}
