using UnityEngine;
using Xunit;

public class SessionTests
{
	public SessionTests()
	{
		PlayerLoop.Reset();
	}

	[Fact]
	public void DressAvatarManagersSlotAndOutfitRequestsReachTheirHandlers()
	{
		GameTestSupport.Connect();
		bool slots = false;
		CallbackDelegate<bool> onSlots = loaded => slots = loaded;
		NotificationService<bool>.AddListener("AvatarSlotsEvent", onSlots);
		DressAvatarManager.Instance.LoadSlotIds(true);
		Assert.True(GameTestSupport.RunUntil(() => slots));
		NotificationService<bool>.RemoveListener("AvatarSlotsEvent", onSlots);

		GSFGetOutfitItemsSvc.GSFResponse items = null;
		DressAvatarManager.Instance.GetAvatarOutFitItems(new GSFOID(4, 112, 0, 1), new GSFOID(4, 1, 1, 1),
			(s, m, r, c) => items = (GSFGetOutfitItemsSvc.GSFResponse)m.Body, null);
		Assert.True(GameTestSupport.RunUntil(() => items != null));
	}
}
