/// <summary>
/// Enums shared by the world shop, the NPC stores and their service classes.
/// </summary>
public class ShopEnums
{
	/// <summary>
	/// Orders in which a product list can be sorted (SortLastRequest).
	/// </summary>
	public enum ItemSorting
	{
		None,
		ByLowerPrice,
		ByHigherPrice,
		ByNameAtoZ,
		ByNameZtoA,
		ByNewer,
		ByOlder,
		ByLockLevel
	}
}
