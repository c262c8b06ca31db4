using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the engine player's part: points the engine stand-in at Assets/Resources, builds each scene
/// the game loads by name as the GameObjects and components its scripts look up, and runs frames.
/// Scene contents are named by class, so a scene holds whatever of the game is in the build.
/// </summary>
public static class GameHost
{
	public const string FirstScene = "Splash";

	public static void Boot(string projectRoot)
	{
		string resources = Path.Combine(projectRoot, "Assets", "Resources");
		Resources.RootPath = resources;
		// GetConfigurationFile reads ServerConfig.xml from the working directory first.
		Directory.SetCurrentDirectory(resources);
		PlayerLoop.SceneBuilder = BuildScene;
		Application.LoadLevel(FirstScene);
	}

	public static void BuildScene(string name, bool additive)
	{
		Debug.Log("Host: building scene " + name);
		switch (name)
		{
			case "Splash":
				GameObject splash = new GameObject("Splash");
				Add(splash, "UnityEngine.MeshRenderer");
				Add(splash, "Splash");
				new GameObject("_Config");
				break;
			case "Login":
				GameObject config = new GameObject("_Config");
				config.SetActive(false);
				Add(config, "Config");
				Add(config, "MessageDialogManager");
				Add(config, "AWSUpdater");
				Add(config, "UIManager", "startingLayout", "UI/Layouts/Log_In_Layout.txt");
				Add(config, "AkamaiServerCheck");
				Add(config, "LoadLoginScene");
				GameObject loader = new GameObject("GetConfigurationFile");
				Add(loader, "GetConfigurationFile", "configGO", config);
				break;
			default:
				// Zone and minigame scenes come from asset bundles that are not here: an empty scene.
				break;
		}
	}

	/// <summary>Adds the named component if its class is in the build, and sets the given fields.</summary>
	public static Component Add(GameObject go, string typeName, params object[] fields)
	{
		Type type = FindType(typeName);
		if (type == null)
		{
			Debug.LogWarning("Host: no class " + typeName + " in the build; " + go.name + " goes without it");
			return null;
		}
		Component component = go.AddComponent(type);
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			FieldInfo field = type.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			field.SetValue(component, fields[i + 1]);
		}
		return component;
	}

	static Type FindType(string name)
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type type = assembly.GetType(name);
			if (type != null) return type;
		}
		return Type.GetType(name + ", Game");
	}
}
