/// <summary>
/// Object types of friend status updates, as MelsaVoObjectTypes numbers them.
/// </summary>
public static class OID
{
	public static class ObjectType
	{
		public const int ONLINESTATUS = MelsaVoObjectTypes.STATUS;
		public const int LEVEL = MelsaVoObjectTypes.PLAYER_EXPERIENCE_LEVEL;
	}
}
