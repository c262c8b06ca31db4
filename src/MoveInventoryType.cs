/// <summary>
/// Flags of the store item listing (GET_ALL_STORE_ITEMS): only new items, or only items on sale.
/// </summary>
public enum MoveInventoryType
{
	MoveInventory_New = 1,
	MoveInventory_Sale = 2
}
