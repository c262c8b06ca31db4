/*
 * Gives shop widgets the nearest USShopRoot, found by walking from the owner widget up its
 * parents, or null.
 */
using UnityEngine;

public class USShopUIScript : UIScript 
{
    protected USShopRoot rootScript { get
        {
            for (UIWidget parent = owner; parent != null; parent = parent.parent)
            {
                USShopRoot script = parent.GetScript<USShopRoot>();
                if (script != null) return script;
            }
            return null;
        }
    }
}
