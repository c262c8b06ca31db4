/// <summary>
/// Scroll arrow for the NPC store. The layout's Direction tag picks left for "Left" and right for
/// any other value; with no tag it scrolls left. On mouse release, with any button, the shared
/// USNPCStoreManager scrolls that way.
/// </summary>
public class USNPCStoreScroll : UIScript
{
    enum Direction
    {
        LEFT = 0,
        RIGHT,
    }
    
    Direction mDirection;

    public override void OnMouseButton(UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {
        if (!isDown)
        {
            if (mDirection == Direction.LEFT)
            {
                USNPCStoreManager.Instance.ScrollLeft();
            }
            else
            {
                USNPCStoreManager.Instance.scrollRight();
            }
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Direction"))
        {
            mDirection = node.AsString() == "Left" ? Direction.LEFT : Direction.RIGHT;
        }
    }
}//END CLASS: USNPCStoreScroll

//END
