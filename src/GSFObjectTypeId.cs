/// <summary>
/// Object types of placed objects, as MelsaVoObjectTypes numbers them.
/// </summary>
public static class GSFObjectTypeId
{
	public const int PlayerItem = MelsaVoObjectTypes.INVENTORY;
}
