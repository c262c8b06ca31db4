/*
 * Keeps one persistent Unity object that drives the game's per-frame managers and runs the exit
 * confirmation flow. Awake claims a static singleton slot, keeps the object across scene loads and
 * does one-time setup. Update ticks each manager inside its own try/catch, then broadcasts frame
 * notifications that other code, such as TimerChecker, listens for. A quit request goes through
 * OnApplicationQuit, CloseApplication and OnLayoutLoaded, then ends in either
 * RemoveEventHandlersAndQuitApplication, which logs out and closes the session, or
 * RemoveEventHandlers, which dismisses the dialog. The mSessionClosed flag and the static
 * mInstance, which CleanupSession clears, decide whether a later quit is intercepted again.
 */
using System;
using System.Collections;
using System.Threading;

using UnityEngine;

public class AWSUpdater : MonoBehaviour
{
    /// <summary>
    /// Update publishes these notification names with Time.deltaTime as the payload. The numbered
    /// ones fire only on frames whose frameCount is a multiple of that number.
    /// </summary>
    public const string FRAME_UPDATE = "FrameUpdate";
    public const string FRAME_UPDATE_10 = "FrameUpdate10";
    public const string FRAME_UPDATE_30 = "FrameUpdate30";
    public const string FRAME_UPDATE_50 = "FrameUpdate50";
    public const string FRAME_UPDATE_100 = "FrameUpdate100";
    public const string FRAME_UPDATE_300 = "FrameUpdate300";

    /// <summary>
    /// The single live instance. Static helpers such as CloseApplication read it, and once
    /// CleanupSession resets it to null, quit requests are no longer intercepted.
    /// </summary>
    private static AWSUpdater mInstance;
    /// <summary>
    /// Stays true only through the first Awake in the process, so quality detection and the
    /// download path hooks are set up once even if a later instance is created.
    /// </summary>
    private static bool firstInit = true;

    /// <summary>
    /// Set by DelayedQuit after its wait. Until then, a web player quit is cancelled and deferred.
    /// </summary>
    private static bool allowQuitting;

    // members for event handling at application exit
    private EventDelegate mQuitEvent;
    /// <summary>
    /// With mQuitEvent, these are the exit dialog's response handlers. OnLayoutLoaded registers
    /// them, and both dialog responses unregister them and set them to null.
    /// </summary>
    private EventDelegate mCancelEvent;
    /// <summary>
    /// Set once the client and sync sessions are closed. It guards against closing them twice and
    /// stops CloseApplication from showing the exit dialog again.
    /// </summary>
    private bool mSessionClosed;

    // exit layout
    private static UIFrame mExitRoot;

    private AWSUpdater ()
    {
    }

    // default to 30 fps
    void Awake ()
    {
        Application.targetFrameRate = 30;
        Debug.Log ("AWSUpdater Awake " + gameObject + " " + Time.time);
        // A second instance removes only its own component (Destroy(this), not the GameObject) and
        // returns before any setup runs.
        if (mInstance == null) {
            mInstance = this;
        } else {
            if (mInstance != this) {
                Debug.LogError ("An instance of AWSUpdater is already running, proper fix the content");
                Destroy (this);
            }
            return;
        }
        // Keeping this object, and a GameObject named PlayerPlatform when one exists, across scene
        // loads lets Update and the quit handling continue after level changes.
        DontDestroyOnLoad (gameObject);

        GameObject platform = GameObject.Find ("PlayerPlatform");
        if (platform != null) {
            DontDestroyOnLoad (platform);
        }
        // Running in the background keeps Update ticking the managers while the window has no
        // focus.
        Application.runInBackground = true;

        if (firstInit) {
            AutoDetectQualitySettings.Instance.Init();
            DownloadManager.filenameToURL = GameSettings.GetGamePath;
            DownloadManager.filenameToFileSize = GameSettings.GetFileSize;
        }

        // These two calls run on every Awake that claims the singleton, not only the first.
        BIManager.Instance.Clear ();
        ResolutionManager.Instance.Start ();

        firstInit = false;
    }

    void Update ()
    {
        // Each manager runs in its own try/catch, so an exception in one is reported to analytics
        // under its own path and the rest still run this frame. The exceptions are not rethrown.
        try {
            ClientManager.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/cm_update", e, false);
        }
        try {
            SyncManager.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/sync_update", e, false);
        }
        try {
            HeartBeat.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/hb_update", e, false);
        }
        try {
            DownloadManager.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/dm_update", e, false);
        }
        try {
            PlayerInstancesManager.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/pim_update", e, false);
        }
        try {
            NotificationQueue.Instance.Update ();
        } catch (Exception e) {
            BIManager.Instance.SendExceptionGoogleAnalytics ("/nq_update", e, false);
        }

        // FrameUpdate fires every frame, and TimerChecker subscribes to it by this name.
        NotificationService<float>.Notify (FRAME_UPDATE, Time.deltaTime);
        // These checks fire the events on frames that are multiples of N, and nest inside the
        // 10-frame check, so FrameUpdate300 fires on every 300th frame.
        if (Time.frameCount % 10 == 0) {
            NotificationService<float>.Notify (FRAME_UPDATE_10, Time.deltaTime);

            // Example: frame 150 fires FrameUpdate10, FrameUpdate30 and FrameUpdate50 but not
            // FrameUpdate100, while frame 300 fires all six.
            if (Time.frameCount % 30 == 0) {
                NotificationService<float>.Notify (FRAME_UPDATE_30, Time.deltaTime);
            }

            if (Time.frameCount % 50 == 0) {
                NotificationService<float>.Notify (FRAME_UPDATE_50, Time.deltaTime);

                if (Time.frameCount % 100 == 0) {
                    NotificationService<float>.Notify (FRAME_UPDATE_100, Time.deltaTime);

                    if (Time.frameCount % 300 == 0) {
                        NotificationService<float>.Notify (FRAME_UPDATE_300, Time.deltaTime);
                    }
                }
            }
        }
    }

    public void OnGUI ()
    {
        bool block = GUI.Button (new Rect (0, 1, 0, 1), string.Empty);
    }

    void OnDestroy ()
    {
        // Cleanup runs only for the registered instance, or for any instance once mInstance is
        // already null. A duplicate rejected in Awake therefore leaves the live session alone.
        if (mInstance != null && mInstance != this) {
            return;
        }
        Debug.Log ("OnDestroy CleanupSession " + Time.time);
        CleanupSession ();

        ResolutionManager.Instance.Stop ();
    }

    private void CleanupSession ()
    {
        // While a logout is still in progress, the calling thread blocks for one second before the
        // sessions are closed.
        if (ClientManager.Instance.IsLoggingOut || SyncManager.Instance.IsLoggingOut) {
            Thread.Sleep (1000);
        }
        if (!mSessionClosed) {
            Debug.Log ("CleanupSession " + Time.time);
            mSessionClosed = true;
            ClientManager.Instance.CloseSession ();
            SyncManager.Instance.CloseSession ();
        }
        // Clearing the slot turns CloseApplication and CloseApplicationImmediately into no-ops, so
        // the next quit request goes through.
        if (mInstance == this) {
            mInstance = null;
        }
    }

    /// <summary>
    /// Closes the application properly.
    /// </summary>
    public static void CloseApplication ()
    {
        // Cancels the pending quit and loads the exit dialog layout asynchronously, and
        // OnLayoutLoaded continues the flow. With no instance, or once the session is closed,
        // nothing is cancelled and the quit proceeds.
        if (mInstance != null && ! mInstance.mSessionClosed) {
            Application.CancelQuit ();
            DownloadManager.LoadAsset ("UI/Layouts/ExitMessage_Layout.txt", new DownloadManager.LoadAssetCallback (OnLayoutLoaded), typeof(TreeNode));
        }
    }

    /// <summary>
    /// Closes the application properly.
    /// </summary>
    public static void CloseApplicationImmediately ()
    {
        // Skips the dialog and runs the quit path directly. In the editor this does nothing, and
        // the quit is not cancelled.
        if (mInstance != null && ! mInstance.mSessionClosed && !Application.isEditor) {
            Application.CancelQuit ();
            mInstance.RemoveEventHandlersAndQuitApplication (null);
        }
    }

    private static void OnLayoutLoaded (string path, object node, object param)
    {
        UIManager.Instance.SerializeFrom (node as TreeNode);
        // After the layout is merged into the UI tree, the exit frame is looked up by its widget
        // path and, if found, moved to the front at index 0. The HUD exit message is switched on
        // whether or not the frame was found.
        mExitRoot = UIManager.Instance.root.FindWidget ("root uiwidget ExitMessage_Layout") as UIFrame;
        if (mExitRoot != null) {
            UIManager.Instance.InsertFrontFrameAt (mExitRoot, 0);
        }
        HUDManager.Instance.ToggleExitMessage (true);

        // The two responses are wired through named events. The quit event runs
        // RemoveEventHandlersAndQuitApplication and the cancel event runs RemoveEventHandlers.
        // Both handlers are stored on mInstance, so it must be set when the layout finishes
        // loading.
        mInstance.mQuitEvent = new EventDelegate ();
        mInstance.mQuitEvent.eventName = "QuitApplication: Click";
        mInstance.mQuitEvent.callback = mInstance.RemoveEventHandlersAndQuitApplication;
        EventReceiver.RegisterEvent (mInstance.mQuitEvent);

        mInstance.mCancelEvent = new EventDelegate ();
        mInstance.mCancelEvent.eventName = "CancelQuit: Click";
        mInstance.mCancelEvent.callback = mInstance.RemoveEventHandlers;
        EventReceiver.RegisterEvent (mInstance.mCancelEvent);
        // ShowAnnouncement(false) hides the current message dialog, or the logout layout when none
        // is shown, while the exit dialog is up. Both responses call ShowAnnouncement(true) to
        // restore it.
        mInstance.ShowAnnouncement (false);
        Mouse.Instance.clickingEnabled = true;
    }

    void OnApplicationQuit ()
    {
        // Unity calls this on each quit request. When CloseApplication cancels the quit, this runs
        // again on the next attempt.
        CloseApplication ();
    }


    private void RemoveEventHandlersAndQuitApplication (object param)
    {
        // Both dialog responses tear down the same state in the same order: they restore the
        // hidden announcement, remove the exit frame, unregister both events and hide the HUD
        // message. Each step checks for null, so a repeated call skips the steps already cleared.
        ShowAnnouncement (true);
        if (mExitRoot != null) {
            UIManager.Instance.RemoveFrontFrame (mExitRoot);
            mExitRoot = null;
        }
        if (mQuitEvent != null) {
            EventReceiver.UnregisterEvent (mQuitEvent);
            mQuitEvent = null;
        }
        if (mCancelEvent != null) {
            EventReceiver.UnregisterEvent (mCancelEvent);
            mCancelEvent = null;
        }
        HUDManager.Instance.ToggleExitMessage (false);
        // In the editor, the dialog is only dismissed and the application keeps running.
        if (!Application.isEditor) {
            QuitApplication ();
            // In a full-screen web player, option saving is switched off before full screen is
            // left.
            if (Application.isWebPlayer && ResolutionManager.Instance.isFullScreen) {
                OptionsLoader.Instance.saveOptions = false;
                Screen.fullScreen = false;
            }
        }
    }

    private void RemoveEventHandlers (object param)
    {
        ShowAnnouncement (true);
        if (mExitRoot != null) {
            UIManager.Instance.RemoveFrontFrame (mExitRoot);
            mExitRoot = null;
        }
        if (mQuitEvent != null) {
            EventReceiver.UnregisterEvent (mQuitEvent);
            mQuitEvent = null;
        }
        if (mCancelEvent != null) {
            EventReceiver.UnregisterEvent (mCancelEvent);
            mCancelEvent = null;
        }
        HUDManager.Instance.ToggleExitMessage (false);
        // Cancelling broadcasts CheckStatusRetry with true to whatever listens for it.
        NotificationService<bool>.Notify ("CheckStatusRetry", true);
    }

    private void QuitApplication ()
    {
        Debug.Log ("QuitApplication");
        // In the web player, the first quit starts DelayedQuit and cancels the quit; once
        // allowQuitting is set, a later call only closes the sessions, and either way the browser
        // is sent to the HomePage URL. On other platforms, both services log out, the sessions
        // close and the application quits.
        if (Application.isWebPlayer) {
            if (!allowQuitting) {
                // some browsers need a delay before they allow quitting
                StartCoroutine ("DelayedQuit");
                Application.CancelQuit ();
            } else {
                CleanupSession ();
            }
            Application.OpenURL (GameSettings.GetUrl ("HomePage"));
        } else {
            ClientManager.Instance.Logout ();
            SyncManager.Instance.SyncLogout ();
            CleanupSession ();
            Application.Quit ();
        }
    }

    /// <summary>
    /// Logs out both services, then waits five seconds of scaled game time, which follows
    /// Time.timeScale as adjusted by TimerChecker. After the wait it permits quitting and closes
    /// the sessions.
    /// </summary>
    private IEnumerator DelayedQuit ()
    {
        Debug.Log ("start DelayedQuit " + Time.time);
        ClientManager.Instance.Logout ();
        SyncManager.Instance.SyncLogout ();
        yield return new WaitForSeconds (5);
        allowQuitting = true;
        CleanupSession ();
    }

    private void ShowAnnouncement (bool show)
    {
        UIFrame frame = null;
        // The widget to toggle is the root of the currently displayed message dialog, or the
        // Logout_Layout frame when no dialog is shown. A missing frame is skipped, but the timed
        // message queue is cleared in every case.
        MessageDialog currentDisplayedMessage = MessageDialogManager.Instance.GetCurrentMessage ();
	if (currentDisplayedMessage != null) {
		frame = UIManager.Instance.root.FindWidget (currentDisplayedMessage.LayoutFileRoot) as UIFrame;
	} else {
		frame = UIManager.Instance.root.FindWidget ("root uiwidget Logout_Layout") as UIFrame;
	}

        if (frame != null) {
            frame.visible = show;
        }
        MessageDialogManager.Instance.ClearTimedQueue ();
    }
}
