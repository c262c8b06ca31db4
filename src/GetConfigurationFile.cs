using UnityEngine;
using System;
using System.Collections;
using System.Xml;

/// <summary>
/// Retrieves the server configuration file from the server and overwrites all default game settings.
/// </summary>
public class GetConfigurationFile : MonoBehaviour {
	/// <summary>
	/// Full path to the configuration file on netstorage.
	/// </summary>
	private string configFileName;
	
	/// <summary>
	/// Download of the configuration file.
	/// </summary>
	private WWW configFile;
	
	/// <summary>
	/// Time the download was started.
	/// </summary>
	private DateTime before;

	public GameObject configGO;

	/// <summary>
	/// Awake Function, creates the download path and calls the download coroutine function.
	/// </summary>
	void Awake() {

		GameSettings.GetInternalVesion();
		
		// Web player takes its settings from GameSettings; other platforms read a local file or
		// download it.
		if (Application.isWebPlayer) {
			GameSettings.GetWebPlayerServerConfigSetttings();
		} else {
			GetStandAloneServerConfigSettings();	
		}
	}

	private void GetStandAloneServerConfigSettings() {

		try {
			// Order: file in the working directory, then in persistentDataPath, then a download;
			// the first one found wins.
			if(System.IO.File.Exists("ServerConfig.xml"))
			{
				XmlTextReader parser = new XmlTextReader("ServerConfig.xml");
				if (null != parser)
				{
					// Null resolver keeps the parser from fetching external DTDs or entities named
					// in the file.
					parser.XmlResolver = null;
					GameSettings.ReadServerConfigAttributes(parser);
					Finish();
				}
			}
			else
			if(System.IO.File.Exists(Application.persistentDataPath + "/ServerConfig.xml"))
			{
				XmlTextReader persistentParser = new XmlTextReader(Application.persistentDataPath +  "/ServerConfig.xml");
				persistentParser.XmlResolver = null;
				GameSettings.ReadServerConfigAttributes(persistentParser);
				Finish();
			}
			else
			{
			
				// Remote file name depends on platform and internal version, so each build fetches
				// its own config.
				configFileName = "https://config.example/play/config/ServerConfig." + Application.platform.ToString().ToLower() + "." + GameSettings.internalVersion + ".xml";
				configFile = new WWW(configFileName);
				GameSettings.configurationFileStatus = ConfigState.WaitingForFile;
			
				before = DateTime.Now; 
			
				StartCoroutine(UpdateFileProgress());
		}
		} catch (Exception e) {
			Debug.LogError("Failed to download configuration file from netstorage ! Due to error: " + e.Message);
			Finish();
		}
	}

	
	/// <summary>
	/// Coroutine to download the configuration file.
	/// </summary>
	/// <returns></returns>
	IEnumerator UpdateFileProgress() {
		// Waits for the WWW download to finish; an error leaves text unusable, so defaults are
		// chosen.
		yield return configFile;
		if (null == configFile.error && configFile.isDone) {
			Debug.LogError("Succeded to download configuration file " + configFileName + " from netstorage !");
	        GameSettings.ReadServerConfigAttributes(XmlReader.Create(new System.IO.StringReader(configFile.text)));
		}
		else 
		{
			Debug.LogError("Failed to download configuration file " + configFileName + " from netstorage !");
			GameSettings.configurationFileStatus = ConfigState.UseDefaults;
		}
        
		Finish();
	}
	
	/// <summary>
	/// Sets up the game environment once the configuration file has been parsed
	/// </summary>
	void Finish() {
		configGO.SetActive (true);
		Destroy(gameObject);
	}
}
