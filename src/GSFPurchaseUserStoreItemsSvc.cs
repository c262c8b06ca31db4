/*
 * Carries one purchase call over the protocol: the request holds a basket list and two object IDs,
 * and the response holds a list of store items and three paging integers. Every message writes its
 * base members first, then its own fields in declaration order, and reads them back in that same
 * order. Adding or reordering a field therefore means changing both methods together.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFPurchaseUserStoreItemsSvc : GSFClientService
{
	public GSFPurchaseUserStoreItemsSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public List<GSFUserStoreBasketItem> basket;
	public GSFOID playerID;
	public GSFOID playerContainerID;

	public GSFRequest
		(List<GSFUserStoreBasketItem> basket, GSFOID playerID, GSFOID playerContainerID)
	{
		this.basket = basket;
		this.playerID = playerID;
		this.playerContainerID = playerContainerID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		// The order here (basket, playerID, playerContainerID) must mirror DeserializeMembers.
		output.Write(basket);
		output.Write(playerID);
		output.Write(playerContainerID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		basket = input.ReadObjectList<GSFUserStoreBasketItem>();
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public List<GSFUserStoreItem> results;
	public int page;
	public int pageCount;
	public int totalCount;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		// The item list comes before the three ints, so a reader that took the ints first would
		// misread every value after it.
		output.Write(results);
		output.Write(page);
		output.Write(pageCount);
		output.Write(totalCount);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		results = input.ReadObjectList<GSFUserStoreItem>();
		page = input.ReadInt();
		pageCount = input.ReadInt();
		totalCount = input.ReadInt();
	}
}
#endregion
}
