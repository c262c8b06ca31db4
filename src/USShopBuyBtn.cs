/*
 * Buy button: after the base click handling, it asks the shop root, when there is one, to buy
 * merchandise.
 */
using UnityEngine;

public class USShopBuyBtn : USShopUIScript
{
    
    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        base.OnMouseClick(key, pos);
        
        USShopRoot rScript = rootScript;
        if (rScript != null)
            rScript.BuyMerchandise();
    }
}
//EOF
