using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's game options (volumes, window size, full screen, player names). They are kept on
/// this machine per user name (PlayerPrefs) so the login screen can use them before a login, and
/// on the server as player settings, which the login response brings back.
/// </summary>
public class OptionsLoader : BaseCommunicationManager
{
	public class Options
	{
		public class GameOptions
		{
			// The volumes SoundManager starts with (0.22, 0.09, 0.5), each within its slider's
			// range (USVolumeControl.cs:53-66).
			public int sfx				= 22;
			public int music			= 9;
			public int dialogue			= 50;
			public int isFullScreen		= 0;
			// Until a size is chosen, the window's: full screen goes to the saved size
			// (USSettingsManager.cs:137).
			public int resWidth			= Screen.width;
			public int resHeight		= Screen.height;
			public int playerNames		= 1;
		}

		private GameOptions mGameOptions = new GameOptions();

		public GameOptions AllGameOptions
		{
			get
			{
				return mGameOptions;
			}
			set
			{
				mGameOptions = value;
			}
		}
	}

	public static readonly OptionsLoader Instance	= new OptionsLoader();

	private const string PREFS_PREFIX				= "Options.";
	private const string RESOLUTION_USER			= "Resolution";

	private static readonly string[] mNames = { "sfx", "music", "dialogue", "isFullScreen", "resWidth", "resHeight", "playerNames" };

	public Options options							= null;

	/// <summary>
	/// Cleared where a change (leaving full screen on quit) must not be kept.
	/// </summary>
	public bool saveOptions							= true;

	private string mUserName						= string.Empty;

	public OptionsLoader()
	{
	}

	/// <summary>
	/// Takes the options from the player settings of the login response; those it lacks keep the
	/// values saved on this machine.
	/// </summary>
	public void GetGameOptions(GSFPlayerInfoTO playerInfo)
	{
		GetOfflineGameOptions(playerInfo.playerName);
		if (playerInfo.playerSettings != null)
		{
			foreach (GSFPlayerSetting setting in playerInfo.playerSettings)
			{
				int value;
				if (setting.settingName != null && int.TryParse(setting.value, out value))
				{
					SetValue(options.AllGameOptions, setting.settingName, value);
				}
			}
		}
		ApplyDisplayOptions();
		SoundManager.Instance.onOptionsLoaded();
	}

	/// <summary>
	/// Loads the options saved on this machine for a user name, or the defaults.
	/// </summary>
	public void GetOfflineGameOptions(string userName)
	{
		mUserName = userName != null ? userName : string.Empty;
		Options loaded = new Options();
		foreach (string name in mNames)
		{
			string key = PREFS_PREFIX + mUserName + "." + name;
			if (PlayerPrefs.HasKey(key))
			{
				SetValue(loaded.AllGameOptions, name, PlayerPrefs.GetInt(key));
			}
		}
		options = loaded;
		ApplyDisplayOptions();
	}

	/// <summary>
	/// The window size and modes last used on this machine, whoever played.
	/// </summary>
	public void GetOfflineResolutionInfo()
	{
		if (options == null)
		{
			options = new Options();
		}
		foreach (string name in new string[] { "isFullScreen", "resWidth", "resHeight", "playerNames" })
		{
			string key = PREFS_PREFIX + RESOLUTION_USER + "." + name;
			if (PlayerPrefs.HasKey(key))
			{
				SetValue(options.AllGameOptions, name, PlayerPrefs.GetInt(key));
			}
		}
		ApplyDisplayOptions();
	}

	/// <summary>
	/// Keeps the options on this machine and, when logged in, as player settings on the server.
	/// </summary>
	public void Save()
	{
		if (options == null || !saveOptions)
		{
			return;
		}
		Options.GameOptions game = options.AllGameOptions;
		foreach (string name in mNames)
		{
			int value = GetValue(game, name);
			PlayerPrefs.SetInt(PREFS_PREFIX + mUserName + "." + name, value);
			if (name != "sfx" && name != "music" && name != "dialogue")
			{
				PlayerPrefs.SetInt(PREFS_PREFIX + RESOLUTION_USER + "." + name, value);
			}
			if (GameSettings.isLoggedIn && ClientManager.Instance.session != null)
			{
				UserServiceCall(GSFUserMessageTypes.SAVE_PLAYER_SETTINGS, new GSFSavePlayerSettingsSvc.GSFRequest(name, value.ToString()), null, ErrorHandler);
			}
		}
		PlayerPrefs.Save();
	}

	public void CleanUp()
	{
		Save();
		saveOptions = true;
	}

	private void ApplyDisplayOptions()
	{
		Options.GameOptions game = options.AllGameOptions;
		ResolutionManager.Instance.isFullScreen = game.isFullScreen != 0;
		ResolutionManager.Instance.playerNames = game.playerNames != 0;
		EntityName.ShowAll = ResolutionManager.Instance.playerNames;
	}

	private static void SetValue(Options.GameOptions game, string name, int value)
	{
		switch (name)
		{
		case "sfx": game.sfx = value; break;
		case "music": game.music = value; break;
		case "dialogue": game.dialogue = value; break;
		case "isFullScreen": game.isFullScreen = value; break;
		case "resWidth": game.resWidth = value; break;
		case "resHeight": game.resHeight = value; break;
		case "playerNames": game.playerNames = value; break;
		}
	}

	private static int GetValue(Options.GameOptions game, string name)
	{
		switch (name)
		{
		case "sfx": return game.sfx;
		case "music": return game.music;
		case "dialogue": return game.dialogue;
		case "isFullScreen": return game.isFullScreen;
		case "resWidth": return game.resWidth;
		case "resHeight": return game.resHeight;
		case "playerNames": return game.playerNames;
		}
		return 0;
	}
}
