/// <summary>
/// The asset pseudo-group of a login answer; it carries no members of its own.
/// </summary>
public class GSFAssetCatalog : GSFTransportObject
{
}
