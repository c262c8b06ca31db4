// Stand-in for third-party plug-ins: this assembly holds iTween, Steamworks, SimpleJSON and Analytics stand-ins.
internal static class PluginsAssembly
{
}
