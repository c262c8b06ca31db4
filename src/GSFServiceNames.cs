/// <summary>
/// Message numbers of the gift calls, under the names GiftingSvcManager uses.
/// </summary>
public static class GSFServiceNames
{
	public const int ClaimDynamicSurprise = GSFUserMessageTypes.CLAIM_DYNAMIC_SURPRISE;
	public const int ClaimGift = GSFUserMessageTypes.CLAIM_GIFT;
	public const int GetPlayerGifts = GSFUserMessageTypes.GET_PLAYER_GIFTS;
	public const int GetPlayerReceivedGifts = GSFUserMessageTypes.GET_PLAYER_RECEIVED_GIFTS;
	public const int ManageGiftRequest = GSFUserMessageTypes.MANAGE_GIFT_REQUEST;
}
