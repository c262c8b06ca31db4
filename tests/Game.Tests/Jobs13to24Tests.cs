using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of chat, moderation, friends, the journal, achievements, consumables and outfits, each
/// through the job's own entry class on the engine stand-in, with the stand-in server answering
/// where a job calls a service.
/// </summary>
public class Jobs13to24Tests : IDisposable
{
	public Jobs13to24Tests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>Runs frames until the named notification comes, then stops listening; returns what it carried.</summary>
	private static T Await<T>(string name, Action call)
	{
		T got = default(T);
		bool came = false;
		CallbackDelegate<T> listener = value => { got = value; came = true; };
		NotificationService<T>.AddListener(name, listener);
		try
		{
			call();
			Assert.True(GameTestSupport.RunUntil(() => came), name + " never came");
		}
		finally
		{
			NotificationService<T>.RemoveListener(name, listener);
		}
		return got;
	}

	// Job 16: Chat
	[Fact]
	public void ChatChannelTypesComeFromTheServerOnceAndStartTheChatListener()
	{
		GameTestSupport.Connect();
		List<GSFChatChannelType> types = Await<List<GSFChatChannelType>>("ChatChannelEvent", () => ChatManager.Instance.GetChatChannelTypes());
		Assert.Contains(types, t => t.v == GSFChatChannelType.GSFValue.LOCAL && t.oid == new GSFOID(4, 40, 0, 1));
		Assert.Contains(types, t => t.v == GSFChatChannelType.GSFValue.PRIVATE);

		// Asked again, the cached list is handed out at once, with no call to the server
		List<GSFChatChannelType> again = null;
		CallbackDelegate<List<GSFChatChannelType>> listener = value => again = value;
		NotificationService<List<GSFChatChannelType>>.AddListener("ChatChannelEvent", listener);
		ChatManager.Instance.GetChatChannelTypes();
		NotificationService<List<GSFChatChannelType>>.RemoveListener("ChatChannelEvent", listener);
		Assert.Same(types, again);
	}

	// Job 17: Moderation & abuse reports
	[Fact]
	public void SilenceFromTheServersActionListMutesChatUntilItExpires()
	{
		GameTestSupport.Connect();
		new GameObject("_Config").AddComponent<MessageDialogManager>();
		GSFOID silence = new GSFOID(4, 91, 0, 3);
		CrispManager.Instance.GetCrispActions();
		Assert.True(GameTestSupport.RunUntil(() => CrispManager.Instance.GetActionById(silence) != null));
		Assert.Equal(3, CrispManager.Instance.GetActionById(silence).code);

		DateTime now = DateTime.UtcNow;
		GSFCrispDataTO data = new GSFCrispDataTO();
		data.crispActionID = silence;
		data.crispExpiryDate = now.AddHours(1);
		try
		{
			CrispManager.Instance.HandleCrispAction(data, now);
			Assert.False(ChatManager.Instance.enabled);
			data.crispConfirmed = true;
			CrispManager.Instance.HandleCrispAction(data, now.AddHours(2));
			Assert.True(ChatManager.Instance.enabled);
		}
		finally
		{
			ChatManager.Instance.enabled = true;
		}
	}

	// Job 24: Dress-up, avatar & outfits
	[Fact]
	public void OutfitsComeFromTheServerAndEquippingTellsEachItemAtOnce()
	{
		GameTestSupport.Connect();
		GSFOID avatar = new GSFOID(4, 11, 0, 1);
		List<GSFPlayerAvatarOutfit> outfits = Await<List<GSFPlayerAvatarOutfit>>("OutfitsEvent", () => OutfitsManager.Instance.GetOutfits(avatar, new GSFOID(4, 1, 1, 1), true));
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
			Await<GSFAddOutfitItemsSvc.GSFResponse>("AddOutfitItemsEvent", () => OutfitsManager.Instance.AddOutfitItems(outfit.oid, new List<GSFOID> { hat, scarf }, new List<GSFOID> { new GSFOID(4, 30, 0, 1), new GSFOID(4, 30, 0, 2) }));
			Await<GSFRemoveOutfitItemsSvc.GSFResponse>("RemoveOutfitItemsEvent", () => OutfitsManager.Instance.RemoveOutfitItems(outfit.oid, new List<GSFOID> { scarf }));
		}
		finally
		{
			NotificationService<bool>.RemoveListener("Equip" + hat, onHat);
			NotificationService<bool>.RemoveListener("Equip" + scarf, onScarf);
		}
		Assert.Equal(new[] { "hat True", "scarf True", "scarf False" }, equipped);
	}

	/// <summary>A new temporary folder holding one text file (path under it, text); Directory.Delete it when done.</summary>
	private static string TempFiles(string path, string text)
	{
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jobs13to24-" + Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(dir, path)));
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, path), text);
		return dir;
	}

	// Job 23: Consumables & abilities
	[Fact]
	public void AbilitySnackReadsItsPropertiesAndSpeedsUpThePlayer()
	{
		string dir = TempFiles("rocket.txt", "Property = \"RunSpeed:2.5\"\nProperty = \"JumpConstant:1\"\nProperty = \"Colour:red\"\n");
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

	private static string Mission(string playerQuest, string state, string quest, string subcategory, int points, string json)
	{
		string award = "{ \"properties\": { \"GameEventableTemplates\": \"APoints\", \"Count\": \"" + points + "\" } }";
		string rule = "{ \"components\": [ \"Activity\", \"Achievement\", \"Explorer\", \"" + subcategory + "\" ], \"childrenGroup\": { \"Maps\": [ { \"childrenGroup\": { \"AwardSets\": [ { \"childrenGroup\": { \"Awards\": [ " + award + " ] } } ] } } ] } }";
		string assets = json == null ? "{}" : "{ \"Treenode\": [ { \"cdnId\": \"" + json + "\" } ] }";
		return "{ \"oid\": \"" + playerQuest + "\", \"questStateName\": \"" + state + "\", \"completedDate\": \"2026-01-02T00:00:00Z\", \"quest\": { \"oid\": \"" + quest + "\", \"assetMap\": " + assets + ", \"ruleProperty\": " + rule + " } }";
	}

	private static object Achievements()
	{
		return typeof(ClientManager).Assembly.GetType("AchievementsNotificationManager").GetField("Instance").GetValue(null);
	}

	private static object Call(object target, string method, object[] args = null)
	{
		return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(target, args);
	}

	private static object Member(object target, string name)
	{
		System.Reflection.PropertyInfo property = target.GetType().GetProperty(name);
		return property != null ? property.GetValue(target) : target.GetType().GetField(name).GetValue(target);
	}

	// Job 20: Achievements
	[Fact]
	public void AchievementsFromThePlayersMissionsCountTheEarnedPointsOfTheClosedOnes()
	{
		string dir = TempFiles("explorer.txt", "mission_title = \"Explorer\"\nAward_Text = \"Well\\\\ndone\"\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		string missions = "{ \"playerMissions\": [ " + Mission("4,71,0,5", "CLOSED", "4,70,0,5", "Zones", 10, "explorer.txt") + ", " +
			Mission("4,71,0,6", "STARTED", "4,70,0,6", "Shops", 20, null) + " ] }";
		GSFOID explorer = new GSFOID(4, 70, 0, 5);
		try
		{
			GameTestSupport.WithServerAnswering("GET_PLAYER_MISSIONS", missions, () =>
			{
				// The manager is internal to the game: reached through reflection, as its journal tab reaches it
				Call(Achievements(), "Start");
				System.Collections.IDictionary achievements = (System.Collections.IDictionary)Member(Achievements(), "achievements");
				Assert.True(GameTestSupport.RunUntil(() => achievements.Contains(explorer) && (string)Member(achievements[explorer], "titleText") == "Explorer"));
				object earned = achievements[explorer];
				Assert.True((bool)Member(earned, "completed"));
				Assert.Equal("Explorer", Member(earned, "categoryName"));
				Assert.Equal("Well\ndone", Member(earned, "awardText"));
				Assert.Equal(new DateTime(2026, 1, 2), ((DateTime)Member(earned, "mDateEarned")).ToUniversalTime().Date);
				Assert.False((bool)Member(achievements[new GSFOID(4, 70, 0, 6)], "completed"));

				object[] score = new object[2];
				Call(Achievements(), "GetCompletedAchievementsScore", score);
				Assert.Equal(10, score[0]);
				Assert.Equal(30, score[1]);
			});
		}
		finally
		{
			Call(Achievements(), "Stop");
			GameSettings.assetDeliveryURL = deliveryURL;
			System.IO.Directory.Delete(dir, true);
		}
	}

	// Job 19: Journal (profile, pets, friends, NPC cards)
	[Fact]
	public void JournalPlayTimeCountsEachHeartbeatAfterTheFirstForTheActiveAvatar()
	{
		GameTestSupport.Connect();
		GSFPlayer before = ClientManager.Instance.player;
		float frame = PlayerLoop.FrameDelta;
		bool beating = HeartBeat.Instance.active;
		GSFPlayer player = new GSFPlayer();
		player.activePlayerAvatar = new GSFPlayerAvatar();
		player.activePlayerAvatar.oid = new GSFOID(4, 11, 0, 1);
		ClientManager.Instance.player = player;
		JournalCurrentSessionTimeManager playTime = new JournalCurrentSessionTimeManager();
		int beats = 0;
		CallbackDelegate<GSFHeartbeatSvc.GSFResponse> count = response => beats++;
		HeartBeat.Instance.Subscribe(count);
		PlayerLoop.FrameDelta = GameConfig.Instance.heartbeatFrequency / 4f;	// a beat every few frames
		HeartBeat.Instance.active = true;
		try
		{
			// The heartbeat goes out as AWSUpdater sends it each frame; the server answers it
			Assert.True(GameTestSupport.RunUntil(() => { HeartBeat.Instance.Update(); return beats >= 3; }));
			Assert.Equal(TimeSpan.FromSeconds((beats - 1) * (int)GameConfig.Instance.heartbeatFrequency), playTime.GetAvatarSessionPlayingTime(player.activePlayerAvatar.oid));
			Assert.Equal(TimeSpan.Zero, playTime.GetAvatarSessionPlayingTime(new GSFOID(4, 11, 0, 2)));
		}
		finally
		{
			HeartBeat.Instance.active = beating;
			HeartBeat.Instance.UnSubscribe(count);
			playTime.CleanUp();
			PlayerLoop.FrameDelta = frame;
			ClientManager.Instance.player = before;
		}
	}
}
