/// <summary>
/// String constants naming asset types. Being const, each value is compiled into every referencing
/// assembly, so changing one requires recompiling those callers. The literals follow no single
/// pattern of casing or separators: "Unity3d" and "Unity3D", "Property Text" with a space,
/// "zone_scene" in lower case, "Preload_PrefabUnity3D" with one underscore. Each value must
/// therefore be kept exactly as written rather than derived from its constant's name.
/// </summary>
public static class CMSAssetTypeName
{
	public const string AnimationUnity3D = "Animation_Unity3D";

	public const string AssetText = "Text";

	public const string AudioClip = "Audio";

	public const string ConditionalPrefabUnity3D = "Conditional_Prefab_Unity3d";

	public const string ConfigText = "Config_Text";

	public const string Font = "Font_Unity3D";

	public const string FreePlayAd = "Free_Play_Ad";

	public const string GameLayout = "Game_Layout";

	public const string HelpGuideImage = "Help_Guide_Image";

	public const string Icon = "Icon";

	public const string Images = "Images";

	public const string LevelUpImage = "Level_Up_Image";

	public const string LocalizedData = "Localized_Data";

	public const string LocalizedText = "LocalizedText";

	public const string LocationUnity3D = "Location_Unity3D";

	public const string IntroUnity3D = "Intro_Unity3D";

	public const string MovieUnity3D = "Movie_Unity3D";

	public const string NixAnimationUnity3D = "Nix_Animation_Unity3D";

	public const string PrefabUnity3D = "Prefab_Unity3D";

	public const string PreloadPrefabUnity3D = "Preload_PrefabUnity3D";

	public const string PropertyText = "Property Text";

	public const string RelationshipText = "Relationship_Text";

	public const string SceneUnity3D = "Scene_Unity3D";

	public const string Textures = "Textures";

	public const string TreeNode = "Treenode";

	public const string ZoneScene = "zone_scene";
}
