/*
 * Drives the intro: a lazily created singleton that survives scene loads fetches the
 * loading-screen bundle, switches streamed scenes, sends heartbeats and tears the intro down. With
 * no client session, LoadIntro creates one and a player with a fixed id; with a session it loads
 * offline options, mutes the listener and requests the bundle, whose completion runs StartLoading
 * to queue the loading screen. Update starts a queued scene once it can be streamed. UnloadIntro
 * destroys intro objects and sets a flag so the next Update destroys this object and loads the
 * Login scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IntroManager : MonoBehaviour {

    public delegate void Callback();
    
    private static IntroManager mInstance = null;
    private static GameObject mGO;
            
    /// <summary>
    /// Starts true, so Instance returns null until destroyed is assigned; DestroyIntroObjects sets
    /// it back to true.
    /// </summary>
    private static bool mDestroyed = true;
    public static bool destroyed {
        get {
            return mDestroyed;
        }
        // Any assigned value clears the flag, which lets Instance create the object again.
        set {
            mDestroyed = false;
        }
    }

    public string currentScene = "";

    public static IntroManager Instance {
        get {
            // Creates the object only when none exists and the destroyed flag is clear.
            if (mInstance == null && !mDestroyed) {
                mGO = new GameObject("Intro");
                DontDestroyOnLoad(mGO);
                mInstance = mGO.AddComponent<IntroManager>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Resets intro state, removes intro skins and objects, and leaves Instance returning null
    /// until destroyed is assigned again.
    /// </summary>
    public void DestroyIntroObjects() {
        GameSettings.isIntro = false;

        UICreator.CleanUp();

        if (UIManager.Instance != null) {
            UIManager.Instance.RemoveSkin("%LocalPath%/Assets/Resources/UI/Skins/Intro_Texture.txt");
            UIManager.Instance.RemoveSkin("%LocalPath%/Assets/Resources/UI/Skins/Passport_Texture.txt");
            UIManager.Instance.RemoveSkin("%LocalPath%/Assets/Resources/UI/Skins/PassportRegistration_Texture.txt");
        }
        
        if (IntroSceneController.Instance != null) {
            DestroyImmediate(IntroSceneController.Instance.gameObject);
        }

        CameraManager.Instance.CleanUp();
        
        DestroyImmediate(GameObject.Find("LoadingScreenAvatar"));
        

        // Together with mDestroyed being set below, this stops Instance from creating a new
        // object.
        mInstance = null;

        AddBlurredBackground[] blurredBackgrounds = FindObjectsOfType(typeof(AddBlurredBackground)) as AddBlurredBackground[];
        foreach (AddBlurredBackground blurredBackground in blurredBackgrounds)
        {
            DestroyImmediate(blurredBackground, true);
        }

        // Every object registered in DontDestroyController.list is destroyed, including assets.
        List<GameObject> allObjs = DontDestroyController.list;
        foreach (GameObject obj in allObjs) {
            DestroyImmediate(obj, true);
        }
        mDestroyed = true;

        GameObject tweenButtonParent = GameObject.Find("_Tween_Button_Parent");
        if (tweenButtonParent != null) {
            // Only the children are destroyed; the parent object is kept.
            for (int i = tweenButtonParent.transform.childCount - 1; i >= 0; i--) {
                Destroy(tweenButtonParent.transform.GetChild(i).gameObject);
            }
        }

        // Static skip flags are reset so a later intro doesn't start in a skipped state.
        IntroObjectController.fastForwardIntroPart = false;
        IntroObjectController.skipIntro = false;
        IntroObjectController.skipIntroPart = false;
    }

    private void Start() {
        OptionsLoader.Instance.GetOfflineResolutionInfo();
        if (Application.isWebPlayer) {
            ResolutionManager.Instance.SetResolution();
        }
    }
    
    public void LoadIntro(string inUsername, string inPassword) {
        GameSettings.isIntro = true;
        GameSettings.username = inUsername;
        GameSettings.password = inPassword;

        // This branch only creates the session and player; no scene is loaded here. The player and
        // the yard player share the id (4,1,1,1).
        if (ClientManager.Instance.session == null) {
            creatSessionForIntro = true;
            ClientManager.Instance.CreateSession(GameSettings.GetServerIPFromURL(), GameSettings.GetServerPortFromURL(), true);
            ClientManager.Instance.player = new GSFPlayer();
            ZoneManager.Instance.yardPlayerId = ClientManager.Instance.player.oid = new GSFOID(4, 1, 1, 1);
        }
        else {
            creatSessionForIntro = false;
            Debug.LogError("LoadIntro");

            OptionsLoader.Instance.GetOfflineGameOptions("default");
            SoundManager.Instance.onOptionsLoaded(); 
        
            // Saved before muting so the previous volume stays available.
            originalVolume = AudioListener.volume;
            AudioListener.volume = 0;

            BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Intro;
            // E.g. an internal version of 5 gives loadingscreen.android-5.unity3d.
            LoadScene("loadingscreen.android-" + GameSettings.internalVersion + ".unity3d", StartLoading);
        }
    }

    /// <summary>
    /// The callback is replaced on each call, so only the latest one runs when any load completes.
    /// </summary>
    public void LoadScene(string file, Callback call) {
        callback = call;
        LoadIntroScene(file);
    }

    public float originalVolume;

    private Dictionary<string, WWW> mWWW = new Dictionary<string, WWW>();
    private string mSceneToLoad = string.Empty;

    public bool creatSessionForIntro = false;

    public void UnloadIntro() {
        mStartUnload = true;
        DestroyIntroObjects();
        DownloadManager.Instance.UnloadResourceByID(DownloadManager.currentSceneId, true);
        DownloadManager.currentSceneId = null;
        DownloadManager.currentSceneIdForCache = null;
        NotificationService<object>.Cleanup();
    }

    private Callback callback;

    private void LoadIntroScene(string file) {
        DownloadManager.LoadAsset("%LocalPath%/" + file, LoadCallback, typeof(WWW));
    }

    private void LoadCallback(string path, object www, object param) {
        // The first WWW per path is kept; a repeated path runs the callback without replacing it.
        if (!mWWW.ContainsKey(path)) {
            mWWW.Add(path, www as WWW);
        }

        callback();
    }

    public void StartScene(string scene) {
        // The requested scene is still queued; a successful registration then queues LoadingReg
        // instead.
        if (GameSettings.host == Host.facebook && scene == "registration") {
            IntroServiceCallManager.Instance.RegisterPlayer(string.Empty, string.Empty, (string)GameSettings.ExternalSiteUsrData["email"], RegisterPlayerHandler);
        }
        mSceneToLoad = scene;
    }

    private void RegisterPlayerHandler(bool successful, int errorCode) {
        // An unsuccessful result leaves the queued scene and the login state unchanged.
        if (successful) {
            mSceneToLoad = "LoadingReg";
            BIManager.Instance.SendGoogleAnalytics("/end_intro");
            ZoneManager.Instance.fromIntro = true;
            ClientManager.Instance.Login("", "", GameSettings.Token);
            if (Application.isWebPlayer && !String.IsNullOrEmpty(GameSettings.clickid)) {
                Application.ExternalCall("PostBack", "http://www.satrk.com/pixel.track?ClickID=" + GameSettings.clickid);
            }
        }
    }

    private void LoadLoginSceneCallback(string path, object www, object param) {
        Application.LoadLevelAsync("Login");
    }

    private float mLastHeartbeat = 0;
    private bool mStartUnload = false;

    private void Update() {
        if (mStartUnload) {
            if (Application.isWebPlayer) {
                Screen.fullScreen = false;
            }
            
            GameObject config = GameObject.Find("_Config");
            if (config != null) {
                Destroy(config);
            }

            GameObject player = GameObject.Find("PlayerPlatform");
            if (player != null) {
                Destroy(player);
            }

            // Destroy takes effect at the end of the frame, so the rest of this Update still runs;
            // OnDestroy then unloads the cached assets.
            Destroy(this.gameObject);
            mStartUnload = false;
            LoadLoginSceneCallback(null, null, null);
        }

        // The notification is sent on every frame while that camera stays enabled.
        GameObject destroyCam = GameObject.Find("destroyCam");
        if (destroyCam != null && destroyCam.GetComponent<Camera>().enabled) {
            NotificationService<bool>.Notify("ReadyToDeleteIntro", true);
        }
        
        // A queued scene waits until it can be streamed, and clearing it makes the load start
        // once.
        if (mSceneToLoad != string.Empty && Application.CanStreamedLevelBeLoaded(mSceneToLoad)) {
            Application.LoadLevelAsync(mSceneToLoad);
            currentScene = mSceneToLoad;
            mSceneToLoad = string.Empty;
        }

        // mLastHeartbeat starts at 0, so the first heartbeat goes out once Time.time passes 60,
        // e.g. at 60.02 s.
        if (Time.time - mLastHeartbeat > 60) {
            mLastHeartbeat = Time.time;
            IntroServiceCallManager.Instance.SendHeartbeat();
        }
    }

    private void OnDestroy() {
        foreach (string key in mWWW.Keys) {
            DownloadManager.Instance.Unload(key);
        }
        mWWW.Clear();
    }

    private void StartLoading() {
        StartScene("loadingscreen");
        // Scene id 99 is stored so UnloadIntro can later unload the resources under that id.
        DownloadManager.currentSceneId = new GSFOID(99);
        DownloadManager.currentSceneIdForCache = DownloadManager.currentSceneId;
    }
}
