/*
 * Previous or next page button for shop merchandise. Its role comes from the Next Page Btn or
 * Previous Page Btn tag, with next as the default, and a click calls the matching paging method on
 * the shop root. SetEnable turns off the next button at or past lastPage and the previous button
 * at page 1 or below. For example, page 3 of 3 leaves only previous enabled.
 */
using UnityEngine;

public class USShopPaginationBtn : USShopUIScript
{
    bool mIsNextPageBtn = true;
    
    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        if (node.TagIs("Next Page Btn"))
        {
            mIsNextPageBtn = node.AsBool();
        }
        else if (node.TagIs("Previous Page Btn"))
        {
            mIsNextPageBtn = !node.AsBool();
        }
    }
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        
        if (rootScript != null)
        {
            if (mIsNextPageBtn)
            {
                rootScript.GoToNextMerchandisePage();
            }
            else
            {
                rootScript.GoToPreviousMerchandisePage();
            }
        }
    }
    
    public void SetEnable(int currentPage, int lastPage)
    {
        UIButton myButton = owner as UIButton;
        if (myButton != null)
        {
            if (mIsNextPageBtn)
            {
                if (currentPage >= lastPage)
                {
                    myButton.SetState(UIButton.State.Enabled, false);
                }
                else
                {
                    myButton.SetState(UIButton.State.Enabled, true);
                }
            }
            else
            {
                if (currentPage <= 1)
                {
                    myButton.SetState(UIButton.State.Enabled, false);
                }
                else
                {
                    myButton.SetState(UIButton.State.Enabled, true);
                }
            }
        }
    }
}
//EOF
