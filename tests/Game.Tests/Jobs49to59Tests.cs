using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class Jobs49to59Tests
{
	public Jobs49to59Tests()
	{
		PlayerLoop.Reset();
	}

	private static TreeNode ConfigNode(string lines)
	{
		return TreeNode.FromBytes(Encoding.UTF8.GetBytes("Config\n{\n" + lines + "}\n"));
	}

	// Job 53: Microgame: Item delivery
	[Fact]
	public void ItemDeliveryIsWonWhenTheItemReachesTheReceiverAndStartsItsTrigger()
	{
		ItemDeliveryGameConfiguration config = new ItemDeliveryGameConfiguration();
		config.Serialize(ConfigNode("Trigger_Script = OpenGate\nHit_Event = GateHit\n"));
		MicroGameStarter<ItemDeliveryGame> starter = new MicroGameStarter<ItemDeliveryGame>();
		starter.Initialize(config);
		IMicrogameResult result = null;
		starter.Start(r => result = r);
		bool hit = false;
		CallbackDelegate<bool> onHit = b => hit = true;
		NotificationService<bool>.AddListener("GateHit", onHit);

		GameObject receiver = new GameObject("receiver");
		LDSimpleTrigger other = receiver.AddComponent<LDSimpleTrigger>();
		other.scriptName = "Other";
		LDSimpleTrigger gate = receiver.AddComponent<LDSimpleTrigger>();
		gate.scriptName = "OpenGate";
		NotificationService<GameObject>.Notify(ItemDeliveryGame.DeliveryNotification, receiver);
		NotificationService<bool>.RemoveListener("GateHit", onHit);

		Assert.True(result.HasWon);
		Assert.True(hit);
		PlayerLoop.Frame();
		Assert.Null(GameObject.Find("microGame"));
	}

	// Job 54: Minigame: Marbles
	[Fact]
	public void MarblesComputerShootsOnItsTurnThenHandsTheRoundBackWithANewSparkMarble()
	{
		new GameObject("MiniGameCamera");
		new GameObject("_WalkAroundCameraTarget");
		new GameObject("_GameSetting").AddComponent<MarblesGameSettingScript>();
		GameObject player = new GameObject("Player1", typeof(Rigidbody), typeof(MarblesPlayerScript));
		GameObject computer = new GameObject("Player2", typeof(Rigidbody), typeof(MarblesAIScript));
		computer.transform.position = new Vector3(10f, 6f, 0f);
		GameObject near = new GameObject("M0", typeof(Rigidbody), typeof(MarbleScript));
		near.transform.position = new Vector3(8f, 6f, 0f);
		GameObject far = new GameObject("M1", typeof(Rigidbody), typeof(MarbleScript));
		far.transform.position = new Vector3(-12f, 6f, 0f);
		new GameObject("Marbles").AddComponent<MarblesMainMonoBehavior>();
		PlayerLoop.Frame();
		MarblesGameManager game = MarblesSingleton<MarblesGameManager>.Instance;
		MarbleManager marbles = MarblesSingleton<MarbleManager>.Instance;
		try
		{
			marbles.marbleNames.AddRange(new[] { "M0", "M1" });
			MarblesSingleton<MarblesPlayerManager>.Instance.SwitchPlayer();
			game.gameStatus = MarblesGameManager.GameStatus.Player2Turn;

			Assert.Same(near, computer.GetComponent<MarblesAIScript>().GetNearestMarble());
			PlayerLoop.Frame();
			PlayerLoop.Frame();
			Assert.Equal(MarblesGameManager.GameStatus.Player2Shooting, game.gameStatus);
			// Nothing rolls, so after the shot's 0.3 seconds the round goes back to player 1.
			Assert.True(GameTestSupport.RunUntil(() => game.gameStatus == MarblesGameManager.GameStatus.Player1Turn, 12));
			Assert.NotNull(player.GetComponent<MarblesArrowScript>());
			Assert.NotNull(far.GetComponent<MarbleSparkScript>());
		}
		finally
		{
			marbles.marbleNames.Clear();
			game.gameStatus = MarblesGameManager.GameStatus.Initial;
		}
	}

	// Job 55: Minigame: Fishing
	[Fact]
	public void FishJumpsUpFlipsAndComesBackDownThroughItsTweenCallbacks()
	{
		float frame = PlayerLoop.FrameDelta;
		PlayerLoop.FrameDelta = 0.05f;
		Fish fish = new GameObject("fish").AddComponent<Fish>();
		fish.jumpHeightRange = new Vector2(4f, 4f);
		fish.jumpLength = 0.5f;

		System.Collections.Generic.List<float> heights = new System.Collections.Generic.List<float>();
		bool upsideDownAtTop = false;
		for (int i = 0; i < 50; i++)
		{
			PlayerLoop.Frame();
			heights.Add(fish.transform.position.y);
			upsideDownAtTop |= fish.transform.position.y == 4f && (fish.transform.rotation * Vector3.up).y < -0.99f;
		}
		PlayerLoop.FrameDelta = frame;

		// Waits its second, rises over the tween's frames to the top, flips there (JumpUpComplete), then
		// comes back down (SpinComplete) to where it started.
		int top = heights.IndexOf(4f);
		Assert.InRange(top, 20, 35);
		Assert.InRange(heights[top - 5], 0.5f, 3.9f);
		Assert.True(upsideDownAtTop);
		Assert.True(heights.IndexOf(0f, top) > top);
	}

	// Job 56: Minigame: Prize wheel
	[Fact]
	public void PrizeWheelSpinsSeveralTurnsAndStopsOnTheSlotItReports()
	{
		GameObject wheel = new GameObject("wheel");
		wheel.AddComponent<WheelSpinner>();
		PlayerLoop.Frame();
		int slot = 0;
		CallbackDelegate<int> onStopped = s => slot = s;
		NotificationService<int>.AddListener("WheelStopped", onStopped);

		NotificationService<WheelGameUIManager.WheelSounds>.Notify("SpinWheel", new WheelGameUIManager.WheelSounds());
		GameTestSupport.RunUntil(() => false, 5);
		Assert.Equal(0, slot);
		Assert.True(GameTestSupport.RunUntil(() => slot != 0, 600));
		NotificationService<int>.RemoveListener("WheelStopped", onStopped);

		// Three turns less the slot's tenth of a turn, plus half a turn.
		Assert.InRange(slot, 1, 10);
		float expected = (1260f - (slot - 1) * 36f) % 360f;
		Assert.InRange(Mathf.DeltaAngle(wheel.transform.rotation.eulerAngles.z, expected), -1f, 1f);
	}

	// Job 58: Minigame: AngryNix (cannon/tower)
	[Fact]
	public void AngryNixTowerIsBuiltFromBricksOnItsBaseWithTheAICannonAimedAtThePlayer()
	{
		GameObject brick = new GameObject("brick");
		brick.AddComponent<Rigidbody>().mass = 2f;
		GameObject cannon = new GameObject("cannon");
		cannon.AddComponent<AICannonController>().enabled = false;
		GameObject player = new GameObject("player cannon");
		GameObject bricks = new GameObject("bricks");
		GameObject baseObject = new GameObject("tower base");
		baseObject.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 6f);
		Tower tower = baseObject.AddComponent<Tower>();
		tower.sampleBrick = brick;
		tower.Cannon = cannon;
		tower.FlagPrefab = new GameObject("flag");
		tower.PlayerCannonToTarget = player;
		tower.parentObject = bricks.transform;

		PlayerLoop.Frame();

		// 15 high in 0.5 bricks: 28 wall courses of 4 walls x 5 bricks, 4 platform slabs and the
		// 20 teeth of an 11 x 11 ring.
		Rigidbody[] built = bricks.GetComponentsInChildren<Rigidbody>();
		Assert.Equal(28 * 4 * 5 + 4 + 20, built.Length);
		Assert.All(built, rb => Assert.True(rb.isKinematic));
		Assert.Equal(20, built.Count(rb => rb.mass == 1f));
		AICannonController ai = Object.FindObjectsOfType<AICannonController>().First(c => c.gameObject != cannon);
		Assert.Same(player, ai.Player);
	}

	// Job 59: Minigame: Egg drop
	[Fact]
	public void EggDropTakesTheTaskLevelsSettingsWithOutOfRangeValuesReplaced()
	{
		GameObject miniGame = new GameObject(MiniGameManager.MINIGAME_GAMEOBJECT);
		EggDropGameSettingsScript settings = miniGame.AddComponent<EggDropGameSettingsScript>();
		settings.Levels = new[]
		{
			new EggDropGameSettingsScript.Level { objectDropRate = 2f, decoyDropRatio = 0.9f, objectFallSpeed = 0.8f, windTimer = 3f, catchesRequired = 20, errorsAllowed = 4 },
			new EggDropGameSettingsScript.Level { objectDropRate = 3f, decoyDropRatio = 0.3f, objectFallSpeed = 1f, windTimer = 2f, catchesRequired = 30, errorsAllowed = 3 },
		};
		PlayerLoop.Frame();

		EggdropGameMiniGame game = new EggdropGameMiniGame();
		game.EnterGame();
		// No task: difficulty 1, the first level; its decoy ratio past 0.4 became the easiest 0.1.
		Assert.Equal(0.8f, EggDropGameDifficultySettings.Instance.objectFallSpeed);
		Assert.Equal(20, EggDropGameDifficultySettings.Instance.catchesRequired);
		Assert.Equal(0.1f, EggDropGameDifficultySettings.Instance.decoyDropRatio);
		game.ExitGame();
	}
}
