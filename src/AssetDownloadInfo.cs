/// <summary>
/// Holds a long size and a float progress together for one downloaded asset; it is copied by value.
/// </summary>
public struct AssetDownloadInfo
{
	public long size;
	public float progress;
}
