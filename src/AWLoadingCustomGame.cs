/*
 * Runs a loading screen for a multiplayer quest. On wake it skins its child quads from the quest's
 * data. Each frame it shows load progress on a loading bar that moves in steps. When
 * "FinishedLoadingIMPGame" succeeds, the bar is pinned at 100 and a short countdown ends in
 * DoDestroy; when it fails, DoDestroy runs at once. HandleLoadComplete picks and resets the player
 * camera and announces "TransitionComplete". Both handlers drop their listener on entry, so each
 * runs once per subscription.
 */
using UnityEngine;

/// <summary>
/// Works with AWLoadingScreen to handle forcing into a custom multiplayer game.
/// </summary>
public class AWLoadingCustomGame : AWLoadingScreen
{
    /// <summary>
    /// SetUpCustomGame picks from these by exact material name.
    /// </summary>
    public Material[]  materials;

    protected override void Awake ()
	{
        base.Awake();
        SetUpCustomGame();
        NotificationService<bool>.AddListener( "FinishedLoadingIMPGame", FinishedLoadingIMPGame );
    }

    private void FinishedLoadingIMPGame ( bool success )
    {
        NotificationService<bool>.RemoveListener( "FinishedLoadingIMPGame", FinishedLoadingIMPGame );
        // On success Update counts mWaitCount down 3, 2, 1 and calls DoDestroy on the third frame,
        // so the full bar is drawn before teardown.
        if ( success )
        {
            mPercentage = 100;
            mWaitCount = 3;
        }
        else
            DoDestroy();
        Debugger.LogError( "-------------- Multiplayer Loading finished");
    }

    protected override void HandleLoadComplete ( BaseLoadScript screen )
    {
        NotificationService<BaseLoadScript>.RemoveListener ( "LoadingScreenEvent", HandleLoadComplete );
        bool resetPlayerCamera = screen == null || screen.resetPlayerCamera;
        if ( !mLoadScript.intro )
        {
            this.Instantiation( resetPlayerCamera );
        }

        LODScript.useLOD = true;
        PlayerController.ignoreInput = true;
        PlayerControllerCamera cameraControllerScript = null;
        if ( resetPlayerCamera)
        {
            GameObject playerCameraObj = GameObject.Find( "PlayerCamera(Clone)" );

            // The cloned player camera is preferred. If an alternative camera is requested or no
            // clone exists, the clone's controller is disabled and the scene's "Player Camera" is
            // used. Otherwise that default camera is deactivated and its controller disabled,
            // leaving only the clone live.
            if ( mUserAlternativeCamera || playerCameraObj == null )
            {
                if ( playerCameraObj != null )
                    playerCameraObj.GetComponent<PlayerControllerCamera>().enabled = false;

                playerCameraObj = GameObject.Find( "Player Camera" );
            }
            else 
            {
                GameObject defaultPlayerCamera = GameObject.Find( "Player Camera" );
                if ( defaultPlayerCamera != null )
                {
                    defaultPlayerCamera.active = false;
                    defaultPlayerCamera.GetComponent<PlayerControllerCamera>().enabled = false;
                }
            }                

            if ( playerCameraObj != null )
            {
                cameraControllerScript = playerCameraObj.GetComponent<PlayerControllerCamera>();
                if ( cameraControllerScript != null )
                {
                    CameraController.Instance.Activate( cameraControllerScript );
                    cameraControllerScript.ResetCamera();
                }
            }
            else
            {
                Debug.LogWarning( "Camera REALLY not found!" );
            }            
        }

        // Listeners hear "TransitionComplete" first, then the shared CameraController resets, and
        // the player camera controller resets again last, so its state is the one left applied.
        NotificationService<object>.Notify( "TransitionComplete", this );
        if ( CameraController.Instance != null )
        {
            CameraController.Instance.ResetCamera();
        }

        if ( resetPlayerCamera && cameraControllerScript != null )
        {
            cameraControllerScript.ResetCamera();
        }

        if ( AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>() != null )
        {
            AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>().WakeUp();
        }

        Debugger.LogError( "-------------- Multiplayer Should Have Called This");

    }

	// Update is called once per frame
	protected override void Update ()
	{
        if ( mLoadScript != null )
        {
            if ( mPercentage != 100 )
            {
                // Download progress weighs 0.4 and load-script progress 0.5. If both report on a
                // 0–100 scale, progress alone tops out at 90, and the 100 comes from
                // FinishedLoadingIMPGame. A new value is kept only when larger, so the bar never
                // moves backwards.
                int loadPercent = ( int )( ( AssetDownloadManager.progress * 0.4 )+ ( mLoadScript.progress  * 0.5 ) );
                if ( loadPercent > mPercentage )
                {
                    mPercentage = loadPercent;
                }
            }

            // Snaps to the nearest multiple of 5 to pick an icon: 37 gives 7.4, rounds to 7 and
            // selects "Icon Load_35". A step of 0 clears the face. Any other step resizes the
            // region to the new face's size.
            int roundedNumber = ( int )System.Math.Round( mPercentage / 5d ) * 5;
            string icon = "Icon Load_" + roundedNumber;
            if ( mLoadBarFace != icon && loadBar != null )
            {
                if ( roundedNumber == 0 )
                {
                    loadBar.SetFace( null, true );
                }
                else
                {
                    loadBar.SetFace( icon, true );
                    loadBar.region.SetRect( loadBar.region.left.mAbsolute, loadBar.region.top.mAbsolute, loadBar.face.size.x, loadBar.face.size.y );
                }
                mLoadBarFace = icon;
            }
        }

        if ( mWaitCount > 0 )
        {
            mWaitCount--;
            if ( mWaitCount == 0 )
            {
                Debugger.LogError( "-------------- Multiplayer Is Being Destroyed");
                DoDestroy();
            }
        }
	}

    private void SetUpCustomGame ()
    {
        QuestBase quest = QuestManager.Instance.GetActiveQuest( QuestType.Multiplayer );
        if ( quest != null && quest.jsonData != null )
        {
            TreeNode defNode = quest.jsonData.FindChild( "LoadingName" );
            TreeNode tierNode = quest.jsonData.FindChild( "Tier" );
            if ( defNode != null && tierNode != null )
            {
                string name = defNode.AsString();
                string tier = tierNode.AsString();

                // Children are matched by substring. "background" children get the material named
                // LoadingName, and "image" children get LoadingName plus Tier ("Forest" and "2"
                // give "Forest2"). A child matching both takes the background branch, and a
                // missing material leaves the child unchanged.
                for ( int i = 0; i < gameObject.transform.GetChildCount(); ++i )
                {
                    GameObject child = gameObject.transform.GetChild( i ).gameObject;
                    if ( child.name.Contains( "background" ) )
                    {
                        for ( int x = 0; x < materials.Length; ++x )
                        {
                            if ( materials[x].name == name )
                            {
                                child.GetComponent<Renderer>().material = materials[x];
                                break;
                            }
                        }
                    }
                    else if ( child.name.Contains( "image") ) 
                    { 
                        string fullKey = name + tier;
                        for ( int x = 0; x < materials.Length; ++x )
                        {
                            if ( materials[x].name == fullKey )
                            {
                                child.GetComponent<Renderer>().material = materials[x];
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
