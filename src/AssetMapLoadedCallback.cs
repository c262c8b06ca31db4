/// <summary>
/// A parameterless void delegate, so handlers receive no data about the loaded map.
/// </summary>
public delegate void AssetMapLoadedCallback();
