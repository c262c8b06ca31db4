/// <summary>
/// Avatar slot categories: INVALID marks a slot with no wearable category.
/// </summary>
public static class AvatarSlotCategory
{
	public const ItemType INVALID = ItemType.Invalid;
}
