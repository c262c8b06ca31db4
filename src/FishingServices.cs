using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to create service calls to handle selling/ buying items
/// </summary>
public class FishingServices : BaseCommunicationManager
{
	/// <summary>
	/// Asks the store for the sell information of one item; the reply goes to the caller's
	/// callback.
	/// </summary>
	public void GetStoreItem (GSFOID storeID, GSFOID itemID, GSFSession.CallResponseHandler callback)
	{
		// user service call to get item information
		UserServiceCall(313, new GSFSellItemInfoSvc.GSFRequest (storeID, itemID), callback, 
		                new GSFSession.CallErrorHandler(ErrorHandler));
	}



	/// <summary>
	/// Buys the listed items; on success the player's stats are fetched again so the shown balances
	/// update.
	/// </summary>
	public void PurchaseItems (GSFOID storeID, List<GSFStoreItem> items)
	{
		// user service call to purchase items from store
		UserServiceCall(158, new GSFPurchaseItemsSvc.GSFRequest (storeID, items), PurchaseHandler,
		                new GSFSession.CallErrorHandler(ErrorHandler));
	}

	private void PurchaseHandler (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		PlayerStatsUpdater.Instance.GetPlayerStats();
	}
}
