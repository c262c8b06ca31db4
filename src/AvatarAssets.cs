/*
 * Holds one player avatar's data (its GSF record, scene object and outfits) and renders portrait
 * snapshots of it. AdjustCamera clones the avatar 50 units up and points an orthographic camera at
 * the clone. The camera draws into a 256x256 RenderTexture that overlapping snapshots share,
 * counted in mSelfPortraitUsers. StartSelfPortraitCamera and UpdateSelfPortrait attach a snapshot
 * component whose notify calls the registered mNotify and then DoneProcess. DoneProcess releases
 * the RenderTexture when its last user is done, while Destroy frees both textures regardless of
 * the count.
 */
using UnityEngine;
using System;


public class   AvatarAssets
{
	public enum SnapshotCameraPosition : int
	{
		Body = 0,
		Face = 1
	}

	public SnapshotCameraPosition snapshotCameraPosition;
    public delegate void OnSelfPortraitUpdate(Texture2D texture);

    public int                      index;
    public GSFPlayerAvatar          gsfPlayerAvatar;
    public GameObject               avatarGameObj; 
    public PresetOutfits            outfits;
    public Outfit                   currentlyWorn;

    public RenderTexture            selfPortrait;
    private bool                    mPortraitUpdateNeeded = true;
    /// <summary>
    /// Target for snapshot results: 256x256, ARGB32, no mipmaps, linear color space.
    /// </summary>
    public Texture2D                portraitTexture = new Texture2D(256, 256, TextureFormat.ARGB32, false, true);

    /// <summary>
    /// Number of snapshots currently sharing selfPortrait; the RenderTexture is freed when this
    /// count drops to zero.
    /// </summary>
    private int mSelfPortraitUsers;
    private OnSelfPortraitUpdate mNotify;

    public AvatarAssets()
    {
    }

    public void SetSelfPortraitUpdateCallback(OnSelfPortraitUpdate callback)
    {
        mNotify = callback;
    }
    
    /// <summary>
    /// Does nothing if outfits has no oid for outfitNumber. Otherwise it tells OutfitsManager and
    /// records the number and oid on gsfPlayerAvatar.
    /// </summary>
    public void SetCurrentOutfit( short outfitNumber )
    {
        GSFOID outfitOid = outfits.GetPlayerAvatarOutfitId(outfitNumber);
        
        if (outfitOid == null)
            return;
        
        OutfitsManager.Instance.SetCurrentOutfit(gsfPlayerAvatar.oid, outfitOid, outfitNumber);        
        
        gsfPlayerAvatar.outfitNo = outfitNumber;
        gsfPlayerAvatar.playerAvatarOutfitId = outfitOid;
    }

    private void AdjustCamera(ref GameObject cameraObj, ref GameObject dummy)
    {
        cameraObj = new GameObject("SnapShotCamera " + gsfPlayerAvatar.name);
        
        // Make Camera
        Camera camera = cameraObj.AddComponent<Camera>();

		switch (snapshotCameraPosition)
		{
		case SnapshotCameraPosition.Body:
			camera.orthographicSize = 0.33f;
			camera.near = 0.1f;
			camera.far = 50f;
			break;
		case SnapshotCameraPosition.Face:
			camera.orthographicSize = 0.23f;
			camera.near = 0.3f;
			camera.far = 15f;
			break;
		default:
			camera.orthographicSize = 0.33f;
			camera.near = 0.1f;
			camera.far = 50f;
			break;
		}

		camera.aspect = 0.78f;
        // The camera draws only the Hidden layer, so only objects on that layer appear in the
        // snapshot.
        camera.cullingMask = 1 << RaycastLayer.Hidden;
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			camera.backgroundColor = new Color(0.8f, 0.8f, 1.0f, 0.0f);
		}
		else
		{
			camera.backgroundColor = new Color(0, 0, 0, 0.0f);
		}
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.orthographic = true;
        
        // create render texture
        if( selfPortrait == null )
        {
            // The first user creates the texture; a later caller arriving before DoneProcess
            // reuses it and increments the count.
            selfPortrait = new RenderTexture(256, 256, 32);
            selfPortrait.name = gsfPlayerAvatar.name;
            mSelfPortraitUsers = 1;
        }
        else
            ++mSelfPortraitUsers;
         
        // set render texture to camera
        camera.targetTexture = selfPortrait;

        // Turn Camera ON
        camera.enabled = true;
        
        // Create Dummy Player Model
        Vector3 position = avatarGameObj.transform.position;
        // The clone is moved 50 units up, and the camera is placed 10 units in front of it. The
        // camera then looks at a point 0.30 units up for Body or 0.45 units up for Face.
        position.y += 50;
        dummy = UnityEngine.Object.Instantiate(avatarGameObj, position, avatarGameObj.transform.rotation);
        dummy.SetActiveRecursively(true);

        // Adjust Camera
        camera.transform.parent = dummy.transform;
        camera.transform.position = dummy.transform.position + dummy.transform.forward * 10.0f;

		switch (snapshotCameraPosition)
		{
		case SnapshotCameraPosition.Body:
			camera.transform.LookAt(dummy.transform.position + dummy.transform.up * 0.30f);
			break;
		case SnapshotCameraPosition.Face:
			camera.transform.LookAt(dummy.transform.position + dummy.transform.up * 0.45f);
			break;
		default:
			camera.transform.LookAt(dummy.transform.position + dummy.transform.up * 0.30f);
			break;
		}
        RimSpecAdjuster rsa = dummy.AddComponent<RimSpecAdjuster>();
        rsa.SetRimColor(new Color(0.651f, 0.651f, 0.576f, 0.0f));
    }
        
    public string   StartSelfPortraitCamera()
    {
        GameObject cameraObj = null;
        GameObject dummy = null;

        AdjustCamera(ref cameraObj, ref dummy);

        SnapShotCamera snapshot = cameraObj.AddComponent<SnapShotCamera>();
        snapshot.mTarget = dummy;
        portraitTexture.name = "portraitTexture";
        snapshot.destTexture = portraitTexture;
        snapshot.notify = mNotify;
        // If mNotify is null, += leaves DoneProcess as the only handler, so the render texture is
        // still released.
        snapshot.notify += DoneProcess;

        // Returns the camera object's name, which is "SnapShotCamera " followed by the avatar's
        // name.
        return cameraObj.name;
    }
    
    private void DoneProcess(Texture2D texture)
    {
        if( selfPortrait != null )
        {
            if( --mSelfPortraitUsers <= 0 )
            {
                selfPortrait.Release();
                GameObject.DestroyObject(selfPortrait);
                selfPortrait = null;
            }
        }
    }

    public void PortraitUpdateNeeded()
    {
        mPortraitUpdateNeeded = true;
    }

    public void UpdateSelfPortraitIfNeeded()
    {
        if (mPortraitUpdateNeeded)
            UpdateSelfPortrait();
    }
    
    public void UpdateSelfPortrait()
    {
        GameObject cameraObj = null;
        GameObject dummy = null;
        
        AdjustCamera(ref cameraObj, ref dummy);
        
        SnapShot snapshot = cameraObj.AddComponent<SnapShot>();
        snapshot.mTarget = dummy;
        snapshot.destTexture = portraitTexture;
        snapshot.notify = mNotify;
        snapshot.notify += DoneProcess;

        // Clearing the flag makes UpdateSelfPortraitIfNeeded skip until PortraitUpdateNeeded is
        // called again.
        mPortraitUpdateNeeded = false;
    }



    /// <summary>
    /// Frees selfPortrait and portraitTexture even while snapshots still count as users, and resets
    /// the count to zero.
    /// </summary>
    public void     Destroy()
    {
        if( selfPortrait != null )
        {
            Debug.LogError("Destroy " + selfPortrait.name);
            selfPortrait.Release();
            GameObject.DestroyObject(selfPortrait);
            selfPortrait = null;
            mSelfPortraitUsers = 0;
        }
        
        if (portraitTexture != null)
        {
            GameObject.DestroyObject(portraitTexture);
            portraitTexture = null;
        }
    }
}
