/// <summary>
/// Where an avatar item is worn: BODY is an item on the body itself, with no mount point.
/// </summary>
public static class AvatarEquipSlot
{
	public const MountPointType BODY = MountPointType.Null;
}
