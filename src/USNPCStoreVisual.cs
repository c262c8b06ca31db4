/*
 * Loads the NPC store's product list and handles purchases. Execute requests products sorted by
 * lock level. ObtainShopProductItems stores them, fills the cards and the first item's preview
 * through USNPCStoreDataConectionManager, then raises the "Display NPC Store" notification that
 * USNPCStoreManager listens for. BuySelectedItem buys the card chosen in USNPCStoreManager. A
 * successful transaction fetches the money again and refreshes item info; a failure shows a timed
 * warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class USNPCStoreVisual : MonoBehaviour
{
    public List<ShopProductItem> shopProducts;
	
	private const float sliderLength = 2.36f;

    public RaycastHit rch;
    private Ray ray;
    
    GameObject gui3dObjectCollide;

    Vector3 currentMouseWorldPoint;

    float currentPosition;
    float itemCount;

    #region INIT_CALLBACKS
    
    public void Execute()
    {
        NPCStoreManager.Instance.GetProductItems(
            null, ShopEnums.ItemSorting.ByLockLevel,
            new CallbackDelegate<GetProductItemsResponse>(ObtainShopProductItems));
    }

    public void Close()
    {
        USNPCStoreDataConectionManager.Instance.Close();
    }

    #region BUY FUNCTIONALITY

    public void BuySelectedItem()
    {
        // Locked items are skipped without any message; the current item info is looked up a
        // second time for the buy call.
        if (!USNPCStoreManager.Instance.ObtainCurrentItemDataInfo().GetProductItemInfo().IsLocked)
        {
            NPCStoreManager.Instance.BuyProductItem(
                USNPCStoreManager.Instance.ObtainCurrentItemDataInfo().GetProductItemInfo(),
                new CallbackDelegate<ProductItemTransactionResponse>(ObtainProductItemResponse));
        }
    }

    private void OnLoadedMessage()
    {
    }

    private void OnClickMessage()
    {
    }
	
	private void ObtainProductItemResponse(ProductItemTransactionResponse response)
	{        
        if (response.transactionOk)
		{
            CurrencySVCS.Instance.GetPlayerMoney(new CallbackDelegate<GetPlayerMoneyResponse>(OnGetMoney));
        }
        else
		{
			MessageDialogManager.Instance
				.Create(MessageDialogManager.MessageType.TimedWarning,
						"Purchase status",
						response.errorDescription + " Please try again later.");
		}
    }

    /// <summary>
    /// Writes the balances into USNPCStoreManager rather than this object, then refreshes the item
    /// info once they have changed.
    /// </summary>
    protected void OnGetMoney(GetPlayerMoneyResponse response)
    {
        for (int i = 0; i < response.lstMoneyByCurrency.Count; i++)
        {
            if (response.lstMoneyByCurrency[i].Name == "ePoints")
            {
                USNPCStoreManager.Instance.playerRealMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
            else if (response.lstMoneyByCurrency[i].Name == "Coinz")
            {
                USNPCStoreManager.Instance.playerNormalMoney = (int)response.lstMoneyByCurrency[i].Amount;
            }
        }
        USNPCStoreDataConectionManager.Instance.RefreshItemInfo();
    }

    #endregion

    //Obtain the list of merchandise.
    //Executes after the GetProductItems.
    private void ObtainShopProductItems(GetProductItemsResponse response)
    {
        shopProducts = response.shopProducts;
        USNPCStoreDataConectionManager.Instance.FillItemInfo(shopProducts);
        // Previews card 0 with false as the flag; ClickedCard passes true.
        USNPCStoreDataConectionManager.Instance.FillPreviewItemInfo(0, false);

		//Loading screen & animation management
		NotificationService<bool>.Notify("Display NPC Store", true);
    }
    #endregion ///< END REGION _INIT_CALLBACKS_ =================================================
}//END CLASS: USNPCStoreVisual

//END
