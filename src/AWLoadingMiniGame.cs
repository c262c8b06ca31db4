/*
 * Runs the mini-game loading screen, which survives the scene change and shows its own registered
 * camera. Awake subscribes to two notifications, starts an asynchronous UI layout load and hides
 * the job frame. The layout callback sets a flag, which Update turns into one
 * "TransitionSceneLoaded" notification. "FinishedLoadingMiniGame" pins the bar at 100.
 * "LoadingScreenEvent" hands over to the mini-game camera, tears the screen and its UI down, and
 * shows the job frame again.
 */
using UnityEngine;
using System;

/// <summary>
/// Works with AWLoadingScreen to handle the mini games.
/// </summary>
public class AWLoadingMiniGame : AWLoadingScreen
{
    public const string MiniGameCameraKey = "MiniGame Loading Screen Camera";

    public Material[] materials;
    private bool readyToContinue = false;

    /// <summary>
    /// Sets AWLoadingScreen.isActive and registers listeners itself rather than calling base.Awake.
    /// </summary>
    protected override void Awake ()
	{            
        AWLoadingScreen.isActive = true;
        NotificationService<BaseLoadScript>.AddListener ( "LoadingScreenEvent", HandleLoadComplete );
        NotificationService<bool>.AddListener ( "FinishedLoadingMiniGame", HandleFinishLoadingMiniGame );

        DontDestroyOnLoad ( gameObject );

        Camera camera = gameObject.GetComponentInChildren<Camera>();
        if ( camera != null )
        {            
            CameraManager.Instance.RegisterCamera ( MiniGameCameraKey, camera );
            CameraManager.Instance.ActivateCamera ( MiniGameCameraKey );
        }
        else
        {
            Debug.LogError ( "Could not find camera in loading screen." );
        }
        
        DownloadManager.LoadAssetCallback loadLayout = OnLoadingUILoaded;
        DownloadManager.LoadAsset ( guiLayoutFile, loadLayout, typeof( TreeNode ), null, true );

        UIWidget jobWidget = UIManager.Instance.root.FindWidget ( "root uiwidget JobFrame_Layout" );
        if ( jobWidget != null )
        {
            jobWidget.visible = false;
        }

        // Only the first child whose name contains "image" is skinned, using the material named
        // after the current task's mini-game. If no material matches, the child keeps its
        // material.
        for ( int i = 0; i < gameObject.transform.GetChildCount(); ++i )
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            if ( child.name.Contains ( "image" ) )
            {
                string name = Task.GetMiniGameName( TaskController.Instance.currentPlayerTask );
                for ( int x = 0; x < materials.Length; ++x )
                {
                    if ( materials[x].name == name )
                    {
                        child.GetComponent<Renderer>().material = materials[x];
                        break;
                    }
                }

                break;
            }
        }
    }

    protected override void OnLoadingUILoaded( string path, object treeNode, object param )
    {        
        UIManager.Instance.SerializeFrom ( treeNode as TreeNode );
        loadBar = UIManager.Instance.root.FindWidget ( "Loader" ) as UISubPicture;
        loadBar.SetFace ( mLoadBarFace, true );
        HUDManager.Instance.ShowLoadingScreenHUD();
        // The notification is sent on the next Update rather than from inside the download
        // callback.
        readyToContinue = true;
    }

    protected override void Update ()
    {
        if ( readyToContinue )
        {
            NotificationService<MonoBehaviour>.Notify( "TransitionSceneLoaded", this );
            readyToContinue = false;
        }

        if ( mLoadScript != null )
        {
            if ( mPercentage != 100 )
            {
                // The weights add to 0.8, so on a 0–100 scale progress alone tops out at 80. The
                // 100 comes from HandleFinishLoadingMiniGame, and the bar only moves forward.
                int loadPercent = ( int )( ( AssetDownloadManager.progress * 0.78 ) + ( mLoadScript.progress * 0.02 ) );
                if ( loadPercent > mPercentage )
                {
                    mPercentage = loadPercent;
                }
            }

            int roundedNumber = ( int )System.Math.Round( mPercentage / 5d ) * 5;
            string icon = "Icon Load_" + roundedNumber;
            // Uses the same nearest-multiple-of-5 stepping as the custom-game screen (62 gives
            // 60). There is no loadBar check here, so this branch needs loadBar already assigned
            // by OnLoadingUILoaded.
            if ( mLoadBarFace != icon )
            {
                if ( roundedNumber == 0 )
                {
                    loadBar.SetFace ( null, true );
                }
                else
                {
                    loadBar.SetFace ( icon, true );
                    loadBar.region.SetRect ( loadBar.region.left.mAbsolute, loadBar.region.top.mAbsolute, loadBar.face.size.x, loadBar.face.size.y );
                }
                mLoadBarFace = icon;
            }
        }        
    }

    private void HandleFinishLoadingMiniGame ( bool finished )
    {
        NotificationService<bool>.RemoveListener ( "FinishedLoadingMiniGame", HandleFinishLoadingMiniGame );        
        // The flag's value is ignored; any call pins the bar at 100.
        mPercentage = 100;        
    }

    protected override void HandleLoadComplete ( BaseLoadScript screen )
    {
        NotificationService<BaseLoadScript>.RemoveListener ( "LoadingScreenEvent", HandleLoadComplete );

        // If "_MiniGameCamera" is absent, the loading camera stays registered and active.
        GameObject miniGameCameraObject = GameObject.Find( "_MiniGameCamera" );
        if ( miniGameCameraObject != null )
        {
            CameraManager.Instance.RegisterCamera( "_MiniGameCamera", miniGameCameraObject.GetComponent<Camera>() );
            CameraManager.Instance.ActivateCamera( "_MiniGameCamera" );
            CameraManager.Instance.UnregisterCamera( MiniGameCameraKey );
        }

        HUDManager.Instance.HideLoadingScreenHUD();
        NotificationService<object>.Notify( "TransitionSceneMiniGameComplete", this );

        // Unity defers Destroy until after the current frame's update, so the widget and skin
        // cleanup below still runs.
        Destroy( gameObject );

        UIWidget loadingWidget = UIManager.Instance.root.FindWidget ( "root uiwidget Loading_Layout");
        if ( loadingWidget != null )
        {
            loadingWidget.visible = false;
            loadingWidget.DestroySelf();
            UIManager.Instance.RemoveSkin( "UI/Skins/Loading_Texture.txt" );
        }

        // Restores the job frame hidden in Awake.
        UIWidget jobWidget = UIManager.Instance.root.FindWidget ( "root uiwidget JobFrame_Layout" );
        if ( jobWidget != null )
        {
            jobWidget.visible = true;
        }
    }
}
