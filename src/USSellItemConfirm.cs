/*
 * A click runs the base handling, then has ShopManager sell the current item, passing true.
 */
using UnityEngine;

public class USSellItemConfirm : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        
        ShopManager.Instance.SellCurrentItem(true);
    }
}
//EOF
