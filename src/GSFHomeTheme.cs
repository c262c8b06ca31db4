/// <summary>
/// A GSFAssetContainer subclass that adds no members of its own.
/// </summary>
public class GSFHomeTheme : GSFAssetContainer
{

}
