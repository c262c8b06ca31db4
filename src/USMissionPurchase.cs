/// <summary>
/// Click handler that sends its oid to MissionController.PurchaseQuest.
/// </summary>
public class USMissionPurchase : UIScript
{
    public GSFOID oid;
    public override void OnMouseClick(UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
    {
        MissionController.Instance.PurchaseQuest(oid);
    }
}
