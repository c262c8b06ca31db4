/// <summary>
/// Passes a click on its widget to the grid item's onClick callback, with the widget and the item's
/// oid; clicks do nothing until gridItemData is set.
/// </summary>
public class USShowTweenGridDetail : UIScript
{
    public TweenGridItem gridItemData;

    public USShowTweenGridDetail()
		: base()
	{
	}

    public override void OnMouseClick(UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
    {
        if (gridItemData != null)
        {
            gridItemData.onClick(this.owner, gridItemData.oid);
        }
    }
}
