/*
 * Holds the client's global configuration as static fields and fills them from one of two sources.
 * The first is an XML server-config element read by ReadServerConfigAttributes. The second is the
 * web player's page query string, split by GetWebPlayerServerConfigSetttings and routed name by
 * name through ProcessWebPlayerURLParameter. Both paths share ProcessOptionsCode and
 * ProcessStatusFlag, choose serverIP from the semicolon-separated serverIPs list (preferring a
 * PlayerPrefs-saved IP while debugging), and end by setting configurationFileStatus. Link URLs and
 * unrecognized query parameters are stored in linkURLs and URLParams, and the Get* helpers read
 * them back; per-user values such as username, pin and language live in PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml;


public static class GameSettings {
	
	/// <summary>
	/// The setter ignores null and empty values, so once a token is stored, assigning an empty
	/// string keeps the previous token.
	/// </summary>
	public static string syncServerToken {
		get {
			return mSyncServerToken;
		}
		set {
			if (!string.IsNullOrEmpty(value))
				mSyncServerToken = value;
		}
	}
	
	public static uint EventMembershipSale = 1;
	public static string assetDeliveryURL;
	
	public static int syncServerPort;
	public static bool localFromLocal = false;

	public static bool goTestZone=false;
    public static GSFOID testZoneOID=null;

	// ///// loging in?
	public static bool isLoggedIn = false;
	public static bool isIntro = false;
	public static bool isLoginReady = false;
	public static bool isFullScreen = true;

	/// <summary>
	/// Static initializers run in textual order, so location is set before simulationServer copies
	/// it through GetURL; declaring simulationServer first would leave it null.
	/// </summary>
	public static string location = GetLocation();
	public static string simulationServer = GetURL();
	public static string localIP = Network.player.ipAddress; //this does not need to be set manually, the "Network.player" is able to find it automatically
	public static string introAssetPath = "http://play.sample-game.example/play/";
	public static string syncServerIP = string.Empty;
	
	private static string mSyncServerToken = string.Empty;
	private static string mPassword = string.Empty;

	// //////////////////////server url
	public static string serverIP = "203.0.113.10";
	/// <summary>
	/// Stays null until a config source supplies ServerIP; GetSavedServerIP and the Version
	/// handling check for null before using it.
	/// </summary>
	public static string[] serverIPs=null;
	public static int serverPort = 8182;//game port number
	
	//local files
	public static string loadingScreen = "LoadingScreen";
	public static string loadingNewFullScreen = "LoadingNewFullScreen";
	public static string loadingCustomFullScreen = "LoadingCustomFullScreen";
	public static string loadingScreenRandom = "LoadingScreenRandom";
	public static string browserInfo = string.Empty;
	/// <summary>
	/// Filled only by ProcessWebPlayerURLParameter, which never overwrites a key, so the first
	/// occurrence of a name in the query string wins.
	/// </summary>
	public static Dictionary<string,string> URLParams = new Dictionary<string, string>();
	public static string forgotPasswordURL = "http://www.google.ca";
	
	public static bool isWebPlayer = false;
	
	public static Host host = Host.google;
	public static string cnl = "google";
	public static bool initialCheckDone = false;
	public static bool isServerDown = false;
	public static UpdateType needsUpdate = UpdateType.None;
	public static int clientLocalVersion = 0;
	public static int serverVersion = 0;
	public static int maxDownloads = 10; //default maximum simultaneously downloads (not instances)
	public static int maxCallbacks = 5; //default maximum callback instances
	
	
	public static string versionNumber = string.Empty;
	public static string clickid = string.Empty;
	
	public static int internalVersion = 0;
	public static bool useCaching = true;
	public static bool fadeLOD = true;
	public static bool useGifts = false;
	public static float keyRepeatFreq = 50f; // milliseconds per key repeat
	public static bool isFreePlayMode = false;
	
	public static bool disableUpdateWhenOffScreen = true;
	public static bool miniMapNpcMarkers = true;
	public static string DownloadURL = string.Empty;
	
	//Log days
	public static int logDays = 3;
	public static uint eventsFlag = 0;
	public static int maxPaidFriends = 1024;
	public static int maxFreeFriends = 1024;
	public static Debugger.LogLevel logLevel = Debugger.LogLevel.All;
	public static bool debuggingEnabled = false;
	public static bool skipIntro = false;
	public static bool showVersion = false;
	public static bool webRegistration = false;
	public static string WkSiteMap = "WK0";
	public static ConfigState configurationFileStatus = ConfigState.NotStarted;

	public static TimeSpan serverOffset = new TimeSpan();

	/// <summary>
	/// Keyed by link name: attribute names of the XML Links element, or query names with their
	/// Link_ prefix removed.
	/// </summary>
	private static Dictionary<string,string> linkURLs = new Dictionary<string, string> ();

	public static string FacebookAppID;
	public static string ExternalSiteUsrID;
	public static string FacebookAppDomain;
	public static string FacebookCanvasUrl;

	public static string EnvironmentBaseUrl;

	public static SimpleJSON.JSONNode ExternalSiteUsrData = null;

	private static string GetLocation()
	{
		return System.IO.Path.GetDirectoryName(Application.dataPath) + "/Server/";
	}
	
	private static string GetURL(){
		return location;
	}
	
	public static long GetFileSize(string filename)
	{
		// Keeps only the part after the last slash, so "ui\\icons/a.png" becomes "a.png"; with no
		// slash LastIndexOf gives -1 and Substring(0) keeps the whole name.
		filename = filename.Replace("\\", "/");
        int i=filename.LastIndexOf('/');
        filename =  filename.Substring(i+1); 
		return SiteContentFactory.Instance.GetAssetSize(filename);
	}
	
	/// <summary>
	/// Names starting with "http" pass through unchanged. Otherwise a remote lookup is tried unless
	/// localFromLocal is set, and an empty lookup result falls back to the bare name.
	/// </summary>
	public static string GetGamePath(string filename)
	{
		if (filename.StartsWith("http"))
			return filename;
		if(localFromLocal ){
				return GetlocalPath( filename);
		}
		else{
				string res= GetRemotePath( filename);
				//Fallback
				if(string.IsNullOrEmpty(res)){
					return GetlocalPath( filename);
				}
				return res;
		}	
	}
	
	public static bool firstUse {
	   get { return String.IsNullOrEmpty(PlayerPrefs.GetString("UserName")); }
	}
	public static string username
    {
        get { return PlayerPrefs.GetString("UserName"); }
        set { PlayerPrefs.SetString("UserName", value); }
    }
    // Kept for this session only (its retries and logins again), never saved on the machine.
    public static string password
    {
           get { return mPassword; }
           set { mPassword = value ?? string.Empty; }
    }
    public static string pin
    {
           get { return PlayerPrefs.GetString("Pin"); }
           set { PlayerPrefs.SetString("Pin", value); }
    }

    public static string language
    {
        // Reading the language has a side effect: when none is saved, "English" is written to
        // PlayerPrefs before being returned.
        get { if (String.IsNullOrEmpty(PlayerPrefs.GetString("Language")))
                    PlayerPrefs.SetString("Language", "English");
          return PlayerPrefs.GetString("Language"); }
        set { PlayerPrefs.SetString("Language", value); }
    }

    public static string LanguageID
    {
        get { return PlayerPrefs.GetString("LanguageID"); }
        set { PlayerPrefs.SetString("LanguageID", value); }
    }

    /// <summary>
    /// Session-only, unlike BetaToken just below, which is persisted in PlayerPrefs.
    /// </summary>
    public static string Token { get; set; }
    public static string BetaToken
    {
        get { return PlayerPrefs.GetString("BetaToken"); }
        set { PlayerPrefs.SetString("BetaToken", value); }
    }

    public static int LoginCount
    {
        get { return PlayerPrefs.GetInt("LoginCount"); }
        // Saves PlayerPrefs immediately, which none of the other setters here do.
        set { PlayerPrefs.SetInt("LoginCount",value); PlayerPrefs.Save();}
    }
	
	/// <summary>
	/// Reads the revision attribute of the first "entry" element in the Version text resource. A
	/// non-numeric value makes TryParse set internalVersion to 0; a missing resource leaves it
	/// unchanged.
	/// </summary>
	public static void GetInternalVesion(){
		TextAsset configFile = Resources.Load("Version") as TextAsset;
		if(configFile!=null){
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(configFile.text);
			XmlNodeList nodes = doc.GetElementsByTagName("entry");
			Debug.Log(nodes.Item(0).Attributes["revision"].Value);
			int.TryParse(nodes.Item(0).Attributes["revision"].Value, out internalVersion);
			
		}
	}
	
	public static void GetStandAloneServerConfigSettings() {
		// Needs a scene object named "_Config"; this only attaches the component, and the loading
		// work belongs to it.
		GameObject.Find("_Config").AddComponent<GetConfigurationFile>();
	}
	public static void ReadServerConfigAttributes(XmlReader reader) {
		if (UnityEngine.Application.isEditor) {
			debuggingEnabled = true;
		}
		reader.MoveToContent();
		WkSiteMap = reader.GetAttribute("WkSiteMap");
		string hostStr=reader.GetAttribute("Host");
		// A missing Host keeps the default. An unknown name makes Enum.Parse throw outside any
		// try, which ends the method before configurationFileStatus is set.
		host=string.IsNullOrEmpty(hostStr) ? Host.google : (Host)Enum.Parse(typeof(Host), hostStr);
		introAssetPath = reader.GetAttribute("IntroAssetPath");
		versionNumber=reader.GetAttribute("ClientLocalVersion");
		if(!string.IsNullOrEmpty(versionNumber)){
			clientLocalVersion=System.Convert.ToInt32(versionNumber);
			Debug.Log ("clientLocalVersion:"+clientLocalVersion);
		}
		string fullScreenMode=reader.GetAttribute("FullScreen");
		if(!string.IsNullOrEmpty(fullScreenMode)){
			// Only "true" in any letter case enables full screen; any other non-empty value
			// disables it, and an absent attribute keeps the current setting.
			isFullScreen=fullScreenMode.ToLower().Equals("true");
		}
		string newCnl=reader.GetAttribute("Cnl");
		if(!string.IsNullOrEmpty(newCnl)){ cnl=newCnl; }
		string samplingRate=reader.GetAttribute("AutoCorrectSamplingInterval");
		int samplingInterval;
		if(!string.IsNullOrEmpty(samplingRate) && Int32.TryParse(samplingRate,out samplingInterval))
			TimerChecker.Instance.SamplingRate=samplingInterval;
		// Convert.ToUInt32 returns 0 for a missing attribute, so leaving EventsFlag out clears
		// eventsFlag.
		eventsFlag = System.Convert.ToUInt32(reader.GetAttribute("EventsFlag"));
		// One failing conversion skips the rest of this block. A bad MaxDownloads also skips
		// MaxCallbacks, LogDays, LogLevel, Version and StatusFlag. A missing MaxDownloads converts
		// to 0, which fails the >= 2 check and keeps 10.
		try{
			int tmpVal=System.Convert.ToInt32(reader.GetAttribute("MaxDownloads"));
			if(tmpVal>=2)
				maxDownloads=tmpVal;
			tmpVal=System.Convert.ToInt32(reader.GetAttribute("MaxCallbacks"));
			if(tmpVal>=1)
				maxCallbacks=tmpVal;
			logDays = System.Convert.ToInt32(reader.GetAttribute("LogDays"));
			string logLevel = reader.GetAttribute("LogLevel");
			if (!string.IsNullOrEmpty(logLevel))
				GameSettings.logLevel = (Debugger.LogLevel) Enum.Parse(typeof (Debugger.LogLevel), logLevel);
			
			ProcessOptionsCode(reader.GetAttribute("Version"));
			ProcessStatusFlag(reader.GetAttribute("StatusFlag"));
		}
		catch{
			Debug.LogError("Error in reading debug options");
		}
		
		string ips = reader.GetAttribute("ServerIP");
		// Split always returns at least one element, so serverIPs[0] is used whenever no saved IP
		// applies. Example: "a;b" with "b" saved while debugging selects b, otherwise a.
		// debuggingEnabled here is whatever ProcessOptionsCode left it as.
		serverIPs=ips.Split(';');
		string savedIP = debuggingEnabled ? GetSavedServerIP() : null;
		if (!string.IsNullOrEmpty(savedIP))
			serverIP = savedIP;
		else if (serverIPs.Length > 0)
			serverIP = serverIPs[0];
		serverPort = System.Convert.ToInt32(reader.GetAttribute("ServerPort"));
		try{
			// ReadToFollowing only moves forward, so Links must follow the root element and
			// Analytics must follow Links. A link name already present makes Dictionary.Add throw,
			// and the remaining links are skipped.
			if(reader.ReadToFollowing("Links")){
				for (int i = 0; i < reader.AttributeCount; i++) {
	                reader.MoveToAttribute(i);
	                linkURLs.Add(reader.Name,reader.Value);
				}
			}
		}
		catch{
			Debug.LogError("Error in reading links");
		}
		try{
			if(reader.ReadToFollowing("Analytics")){
				reader.MoveToAttribute("Id");
				Analytics.trackingID= reader.Value;
				reader.MoveToAttribute("AppName");
				Analytics.appName= reader.GetAttribute("AppName");
				reader.MoveToAttribute("Version");
				Analytics.appVersion=reader.GetAttribute("Version");
			}
		}
		catch{
			Debug.LogError("Error in reading analytics");
		}
		
		Debug.Log ("Finish parsing URL");
		// Reached only if no uncaught exception occurred above; otherwise the status keeps its
		// earlier value.
		configurationFileStatus = ConfigState.Finished;
	}
	/// <summary>
	/// Splits Application.srcValue after '?' on '&amp;', then on '='. Example
	/// "g.unity3d?Version=1.8&amp;cnl=x": the first pass takes "Version=1.8" and moves pos to the
	/// '&amp;'; the second finds no further '&amp;', takes "cnl=x" and sets pos to the string's
	/// length, ending the loop. Values are passed on exactly as they appear.
	/// </summary>
	public static void GetWebPlayerServerConfigSetttings() {

		if (UnityEngine.Application.isWebPlayer) {
			
			string s = Application.srcValue;			
			int pos;
			int lastPos;
			pos=s.IndexOf('?');

			// Without a query string the method returns and leaves configurationFileStatus
			// untouched.
			if (pos<0) {
				return;
			}
			
			while (pos<s.Length) {
				
				lastPos=s.IndexOf('&', pos+1);
				if (lastPos<0) {
					string param=s.Substring(pos+1);
					string [] nameAndValue=param.Split('=');
					ProcessWebPlayerURLParameter(nameAndValue[0],nameAndValue[1]);
					pos=s.Length;
				}else {
					
					string param=s.Substring(pos+1,lastPos-pos-1);
					string [] nameAndValue=param.Split('=');
					
					ProcessWebPlayerURLParameter(nameAndValue[0],nameAndValue[1]);
					pos=lastPos;					
				}
			}
			
			
		
			configurationFileStatus = ConfigState.Finished;
		}else {
			// Outside the web player, no parsing is done and defaults are signalled instead.
			configurationFileStatus = ConfigState.UseDefaults;
		}
	}
	/// <summary>
	/// Names match case-sensitively. Recognized settings are overwritten by each repeat, so the
	/// last occurrence wins. cnl, clickid, Link_ entries and unrecognized names keep their first
	/// value.
	/// </summary>
	private static void ProcessWebPlayerURLParameter(string name, string value){
		Debug.Log("Name=" + name +" value="+value);
		if (name == "Version"){
			ProcessOptionsCode(value);
			// Re-selects serverIP because ProcessOptionsCode may have changed debuggingEnabled. If
			// Version precedes ServerIP in the query, serverIPs is still null, this is skipped,
			// and the ServerIP branch makes the choice instead.
			if(serverIPs!=null && serverIPs.Length>0){
				if (debuggingEnabled) {
					string savedIP = GetSavedServerIP();
					serverIP = !string.IsNullOrEmpty(savedIP) ? savedIP : serverIPs[0];
				}
				else
						serverIP = serverIPs[0];
			}
		}
		else if(name == "StatusFlag"){
			ProcessStatusFlag(value);
		}
		else if (name == "MaxDownloads"){
			maxDownloads = int.Parse(value);
		}
		else if(name == "MaxCallbacks"){
			maxCallbacks = int.Parse(value);
		}
		else if(name == "cnl" ) {
			// cnl is also recorded in URLParams, so GetUrlParam("cnl") returns the same first
			// value.
			if (!URLParams.ContainsKey(name)) {
				cnl=value;
				URLParams.Add(name, value);
			}
		}else if(name == "clickid") {
			if (!URLParams.ContainsKey(name)) {
				clickid=value;
				URLParams.Add(name, value);
			}
		}else if (name == "WkSiteMap"){
			WkSiteMap = value;
		} else if(name == "Host") {
			host = (Host) Enum.Parse(typeof(Host), value);
		} else if (name == "LogLevel") {
			// An unknown log level is ignored silently, unlike an unknown Host, which throws.
			try {
				GameSettings.logLevel = (Debugger.LogLevel) Enum.Parse(typeof (Debugger.LogLevel), value);
			}
			catch {
				
			}
			
		} else if (name == "WebRegistration") {
			webRegistration = bool.Parse(value);
	        } else if (name == "EventsFlag") {
	            eventsFlag = uint.Parse(value);
	        }else if (name == "FaceBookAppID") {
			FacebookAppID = value;			
	        }
		else if (name == "BaseEnvironmentUrl") {
			EnvironmentBaseUrl =value;
		}
		else if (name == "FacebookAppDomain") {
			FacebookAppDomain = value;
		}
		else if (name == "FacebookCanvasUrl") {
			FacebookCanvasUrl =value;			
		}
		else if ( name =="ServerIP"){
			serverIPs=value.Split(';');
			if(serverIPs.Length>0){
				if (debuggingEnabled) {
					string savedIP = GetSavedServerIP();
					serverIP = !string.IsNullOrEmpty(savedIP) ? savedIP : serverIPs[0];
				}
				else
						serverIP = serverIPs[0];
			}
		}
		else if (name =="BrowserInfo"){
			browserInfo=value;
		}
		else if (name == "ClientLocalVersion"){
			if(!string.IsNullOrEmpty(value)){
				versionNumber=value;
				clientLocalVersion=System.Convert.ToInt32(value);
				Debug.Log ("clientLocalVersion:"+clientLocalVersion);
			}
		}
		else if(name == "GA_ID") {
			Analytics.trackingID=value;
		}
		else if(name.StartsWith("Link_")){
      		// Removes the five-character "Link_" prefix, so "Link_Help" is stored under "Help".
      		string url_name = name.Substring(5);
			if(!linkURLs.ContainsKey(url_name)){
                linkURLs.Add(url_name,value);
			}
 		}	
		else if (!URLParams.ContainsKey(name)) {
			URLParams.Add(name, value);
		}
	}
	
	/// <summary>
	/// PlayerPrefs returns an empty string when nothing is saved, and callers treat that as no
	/// saved IP. Outside the editor, a saved IP is returned only if it appears in serverIPs.
	/// Example: list "a;b" with "c" saved gives null, so callers fall back to "a". In the editor
	/// the saved value is returned unchecked.
	/// </summary>
	private static string GetSavedServerIP() {
		string savedIP = null;
		savedIP = PlayerPrefs.GetString("ServerIP");
		if (!Application.isEditor && !string.IsNullOrEmpty(savedIP) && serverIPs!=null) {
			for (int i = 0; i < serverIPs.Length; ++i) {
				if (serverIPs[i] == savedIP)
					return savedIP;
			}
			return null;
		}
		return savedIP;
	}

    public static void OpenUrl(string url) {
        OpenUrl(url, string.Empty);
    }

    public static void OpenUrl(string url, string text) {
        OpenUrl(url, text, string.Empty);
    }
    /// <summary>
    /// In the web player, full screen is left first so the page can show the new window, then the
    /// page's OpenNewWindow function is called with url and text. Elsewhere the system browser
    /// opens url and text is not used.
    /// </summary>
    public static void OpenUrl(string url, string text, string target) {
        if (UnityEngine.Application.isWebPlayer) {
            if (Screen.fullScreen) {
                Screen.fullScreen = false;
            }
            Application.ExternalCall("OpenNewWindow", url, text);
        } else {
            Application.OpenURL(url);
        }
	}
	
	public static void OpenUrlDirect(string url, string text) {
        if (UnityEngine.Application.isWebPlayer) {
            if (Screen.fullScreen) {
                Screen.fullScreen = false;
            }
            // Same flow as OpenUrl, but it calls the page function OpenNewWindowDirect.
            Application.ExternalCall("OpenNewWindowDirect", url, text);
        } else {
            Application.OpenURL(url);
        }
	}

    public static void OpenUrlNewWindowImg(string url,string text, string medium) {
        if (!string.IsNullOrEmpty(medium)) {
            // Appends utm_source, utm_medium and utm_campaign, starting with '&' if url already
            // has a query and with '?' otherwise. Example: "x/p" with medium "m" becomes
            // "x/p?utm_source=...&utm_medium=m&utm_campaign=" followed by cnl. An empty medium
            // leaves url unchanged.
            url += url.Contains("?") ? "&" : "?";
            url += "utm_source=AmazingWorld&utm_medium=" + medium + "&utm_campaign=" + cnl;
        }
        if (UnityEngine.Application.isWebPlayer) {
            if (Screen.fullScreen) {
                Screen.fullScreen = false;
            }
            Application.ExternalCall("OpenNewWindow", url, text);
        } else {
            Application.OpenURL(url);
        }
	}
	 /// <summary>
	 /// Does nothing outside the web player.
	 /// </summary>
	 public static void RunJavascriptFunction( string functionName,  bool forceFullScreenOff)
	{
		//Turn off fullscreen
		if (UnityEngine.Application.isWebPlayer)
	    {
			if(forceFullScreenOff && Screen.fullScreen != false ) 
			{
				Screen.fullScreen= false;
			}
			
		    Application.ExternalCall(functionName);
		}
	}

	/// <summary>
	/// Returns null for names that no config source supplied.
	/// </summary>
	public static string GetUrl(string name){
		string res=null;
		if(linkURLs.ContainsKey(name))
			res=linkURLs[name];
		return res;
	}
	
	public static string GetUrlParam(string name){
		string res=null;
		if(URLParams.ContainsKey(name))
			res=URLParams[name];
		return res;
	}
	/// <summary>
	/// The Unity_Cache_Domain query parameter overrides the default only in the web player.
	/// </summary>
	public static string GetUnityCacheDomain() {
		//Default
		if (UnityEngine.Application.isWebPlayer) {
			if (URLParams.ContainsKey ("Unity_Cache_Domain")) {
				return URLParams["Unity_Cache_Domain"];
			}
		}
		return "http://sample-game.example/";
	}
	public static string GetUnityCacheKey() {
		//Default
		if (UnityEngine.Application.isWebPlayer) {
			if (URLParams.ContainsKey ("Unity_Cache_Key")) {
				return URLParams["Unity_Cache_Key"];
			}
		}
		return "YOUR_UNITY_CACHE_KEY";
	}
	public static string GetServerIPFromURL(){
		return serverIP;
	}
	/// <summary>
	/// A ServerPort query value is parsed with int.Parse, so non-numeric text throws; without one,
	/// serverPort is returned on every platform.
	/// </summary>
	public static int GetServerPortFromURL(){
		if(UnityEngine.Application.isWebPlayer){
			if(URLParams.ContainsKey("ServerPort"))
				return int.Parse(URLParams["ServerPort"]);
			return serverPort;
		}
		return serverPort;
	}
	/// <summary>
	/// Convert.ToBoolean accepts "true" or "false" in any letter case; any other text is logged and
	/// useCaching is returned.
	/// </summary>
	public static bool GetCachingFlagFromURL(){
		if(UnityEngine.Application.isWebPlayer){
			if(URLParams.ContainsKey("UseCaching")) {
				try {
					return Convert.ToBoolean(URLParams["UseCaching"]);
				}
				catch {
					Debug.LogError("Argument value cannot be converted to boolean");	
				}
				return useCaching;
			}
				
			Debug.Log("UseCaching: " + useCaching);
				return useCaching;
		}
		return useCaching;
	}

	/// <summary>
	/// All three flags are cleared first, so an invalid code leaves them false. The code times ten,
	/// rounded, must be a multiple of 9; the tenths digit is then dropped and read as bits 1, 2 and
	/// 4. "1.8" → 18 → 1 enables only debugging, "7.2" → 72 → 7 enables all three, and "1.5" → 15
	/// changes nothing. A missing code converts to 0 and also leaves all false.
	/// </summary>
	private static void ProcessOptionsCode (string code) {
		debuggingEnabled = false;
		skipIntro = false;
		showVersion = false;
		try {
			int optionsCode = (int) Mathf.Round(10 * Convert.ToSingle(code));
			if (optionsCode % 9 == 0) {
				optionsCode = optionsCode / 10;
				debuggingEnabled = (1 & optionsCode) == 0 ? false : true;
				skipIntro = (2 & optionsCode) == 0 ? false : true;
				showVersion = (4 & optionsCode) == 0 ? false : true;
				// The Debugger toggle is updated only once UIManager.Instance exists; before that
				// only the static flag changes.
				if (UIManager.Instance != null)
					Debugger.Instance.isEnabled = debuggingEnabled;
			}
		}
		catch {
			Debug.LogError("Invalid options code");
		}
	}

	/// <summary>
	/// Expects "paid.free", so "50.20" sets 50 and 20 and any extra parts are ignored. If the first
	/// number parses but the second does not, maxPaidFriends is already updated.
	/// </summary>
	private static void ProcessStatusFlag (string flag) {
		if (string.IsNullOrEmpty(flag))
			return;
		string [] flags = flag.Split('.');
		if (flags.Length >= 2) {
			try {
				maxPaidFriends = int.Parse(flags[0]);
				maxFreeFriends = int.Parse(flags[1]);
			}
			catch {
				Debug.LogError("Invalid status flag");
			}
		}
		else
			Debug.LogError("Invalid status flag");
	}
	private static string GetlocalPath(string filename){
		return filename;
	}
	
	private static string GetRemotePath(string filename){
		if (filename.StartsWith("http://") || filename.StartsWith("file://"))
			return filename;
		filename = filename.Replace("\\", "/");
        int i=filename.LastIndexOf('/');
        filename =  filename.Substring(i+1); 
		string relPathAsset=SiteContentFactory.Instance.GetAssetURL(filename);
		if (string.IsNullOrEmpty(relPathAsset))
			return string.Empty;
		return assetDeliveryURL+relPathAsset;
	}
}
