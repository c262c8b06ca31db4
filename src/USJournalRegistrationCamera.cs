/*
 * Renders an avatar portrait for journal registration into a 256×256 render texture, using an
 * orthographic camera that sees only the Avatar layer. Awake sets up the camera and loads a
 * placeholder avatar, places it at a fixed standing point and aims the camera at it. LoadAvatar
 * only flags a request. The next Update starts a coroutine that waits for the placeholder,
 * assembles the requested avatar on the OffScreen layer and plays the placeholder's reveal. When
 * the reveal-up clip ends, it moves the real avatar into view and hides the placeholder. Each
 * rendered frame passes through a snapshot shader into the target texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class USJournalRegistrationCamera : MonoBehaviour
{
    /// <summary>
    /// Camera target; Awake creates it when none is assigned, and OnDestroy releases and destroys
    /// it.
    /// </summary>
    public RenderTexture selfPortrait;

    private GameObject mDefaultAvatar = null;
    private GameObject mRegisteredAvatar = null;
    private GameObject mTwist = null;
    private Material mat = null;
    /// <summary>
    /// Shared spot where both avatars are placed; the camera is aimed relative to the placeholder
    /// standing here.
    /// </summary>
    private Vector3 standingPiont = new Vector3(0, -5000, 0);
    /// <summary>
    /// LoadAvatar sets this and Update consumes it, so the load coroutine starts on a later frame
    /// rather than inside the caller.
    /// </summary>
    private bool needLoadRegisteredAvatar = false;
    
    private GSFPlayerAvatar pAvatar;
    
    public void LoadAvatar(GSFPlayerAvatar gpa)
    {
        // A first or different avatar triggers a load, while the same avatar again does nothing. A
        // null argument falls back to the client's active player avatar and counts as a change on
        // every such call, because the stored avatar then never equals null.
        if (pAvatar == null || pAvatar != gpa)
        {
            needLoadRegisteredAvatar = true;

            if ( gpa != null)
            {
                pAvatar = gpa;
            }
            else
            {
                pAvatar = ClientManager.Instance.player.activePlayerAvatar;
            }
        }
    }

    void OnDestroy()
    {
        if (selfPortrait != null)
        {
            selfPortrait.Release();

            Destroy(selfPortrait);
            selfPortrait = null;
        }

        if (mDefaultAvatar != null)
        {
            Destroy(mDefaultAvatar);
            mDefaultAvatar = null;
        }

        if (mRegisteredAvatar != null)
        {
            Destroy(mRegisteredAvatar);
            mRegisteredAvatar = null;
        }
    }    
    
    void Awake()
    {
        Camera theCam = this.gameObject.GetComponent<Camera>();

        // The view is square and tightly framed, and the culling mask limits it to the Avatar
        // layer, so the registered avatar stays unseen while it is on OffScreen. The clear colour
        // has zero alpha.
        theCam.orthographicSize = 0.37f;
        theCam.near = .1f;
        theCam.far = 50;
        theCam.aspect = 1;
        theCam.cullingMask = 1 << RaycastLayer.Avatar;
        theCam.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        theCam.clearFlags = CameraClearFlags.SolidColor;
        theCam.orthographic = true;

        if (null == selfPortrait)
        {
            selfPortrait = new RenderTexture(256, 256, 32);
        }

        theCam.targetTexture = selfPortrait;
        theCam.enabled = true;

        // The placeholder arrives asynchronously; mDefaultAvatar stays null until its callback
        // runs, and LoadRegisteredAvatar waits on that.
        StartCoroutine("LoadDummyAvatar");
    }

    void Update()
    {
        if (needLoadRegisteredAvatar)
        {
            // Cleared before starting, so each request starts one coroutine.
            needLoadRegisteredAvatar = false;
            StartCoroutine("LoadRegisteredAvatar");
        }
    }
    
    /// <summary>
    /// Destroys the registered avatar and any twist object, then shows the placeholder again on the
    /// visible layer.
    /// </summary>
    public void OnFinishRegistration()
    {
        if (mRegisteredAvatar != null)
        {
            GameObject.Destroy(mRegisteredAvatar);
            mRegisteredAvatar = null;
        }
        
        if (mTwist != null)
        {
            GameObject.Destroy(mTwist);
            mTwist = null;
        }

        if (mDefaultAvatar != null)
        {
            ChangeLayer(mDefaultAvatar, RaycastLayer.Avatar);
            mDefaultAvatar.SetActiveRecursively(true);                       
        }
    }

    public void ResetDummyAvatar()
    {
        if (mDefaultAvatar != null)
        {
            ChangeLayer(mDefaultAvatar, RaycastLayer.Avatar);
            mDefaultAvatar.SetActiveRecursively(true);
        }
        if (mRegisteredAvatar != null)
        {
            Destroy(mRegisteredAvatar);
        }
    }
    
    IEnumerator LoadRegisteredAvatar()
    {
        // Waits for at least one end of frame, then polls once per frame until the placeholder
        // exists, since LoadCallback uses it.
        yield return new WaitForEndOfFrame();
        
        // Waits for the dummy avatar to arrive, as LoadCallback reads mDefaultAvatar.
        while (mDefaultAvatar == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Assembled on the Avatar layer; LoadCallback then moves it to OffScreen until the reveal
        // finishes.
        AvatarAssembler assembler = new AvatarAssembler(pAvatar, RaycastLayer.Avatar);
        assembler.LoadAvatar(LoadCallback);
    }

    IEnumerator StartAnimation(GameObject ravatar, GameObject davatar)
    {
        // Waiting the reveal-up clip's length makes the swap happen as that clip would end.
        AnimationClip upClips = davatar.GetComponent<Animation>().GetClip("registrationRevealUp");
        yield return new WaitForSeconds(upClips.length);
        ChangeLayer(ravatar, RaycastLayer.Avatar);
        davatar.SetActiveRecursively(false);
    }

    void LoadCallback(GameObject avatar, object param)
    {
        mRegisteredAvatar = avatar;
        mRegisteredAvatar.transform.position = standingPiont;
        mRegisteredAvatar.name = "journalRegisteredAvatar";
        mRegisteredAvatar.transform.position = standingPiont;
        // OffScreen keeps it out of this camera's view while clips load and the placeholder's
        // reveal plays.
        ChangeLayer(mRegisteredAvatar, RaycastLayer.OffScreen);
        
        // The Animation component may be on a child; that child's GameObject receives every shared
        // clip.
        GameObject animationObj = mRegisteredAvatar.GetComponentInChildren<Animation>().gameObject;
        CharacterAnimations charAnim = mRegisteredAvatar.GetComponent<CharacterAnimations>();

        if ( animationObj != null )
        {
            // Shared by the download lambdas and incremented by each callback, whether it succeeds
            // or fails; once it reaches the number of shared assets, the first idle clip is
            // queued.
            int count = 0;
            // load animations
            foreach (KeyValuePair<string, GSFAsset> assetPair in AvatarManager.Instance.globalAnimationUrls)
            {
                DownloadManager.LoadAsset(assetPair.Value, (path, gameObj, param2) =>
                {
                    count++;
                    
                    // Only GameObject assets that carry an Animation add clips; anything else is
                    // logged with its path but still counted.
                    if ( gameObj != null && gameObj is GameObject && (gameObj as GameObject).GetComponent<Animation>() != null)
                    {
                        foreach (AnimationState clip in (gameObj as GameObject).GetComponent<Animation>())
			            {
			                animationObj.GetComponent<Animation>().AddClip(clip.clip, clip.name);
                        
                            if ( count >= AvatarManager.Instance.globalAnimationUrls.Count ) 
                            {
                                if (charAnim.idles.Length == 0)
                                {
                                    Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");
                                }
                                else
                                {
                                    animationObj.GetComponent<Animation>().PlayQueued(charAnim.idles[0].name);
                                }
                            }
			            }
                    }
                    else
                    Debug.LogError("USJournalRegistrationCamera loading error - path = " + path);
                }, typeof(GameObject), null, true, false);
            }
        }
        
        // play reveal animations
        GameObject davatar = mDefaultAvatar.GetComponent<Animation>().gameObject;

        if (davatar != null)
        {
            // Reveal-up stops any clip that is playing, and reveal-down is queued to follow it.
            davatar.GetComponent<Animation>().Play("registrationRevealUp", PlayMode.StopAll);

            davatar.GetComponent<Animation>().PlayQueued("registrationRevealDown");
        }

        // Passes the placeholder so StartAnimation can read its reveal-up length and deactivate it
        // afterwards.
        StartCoroutine(StartAnimation(mRegisteredAvatar, mDefaultAvatar));
    }

    IEnumerator LoadDummyAvatar()
    {
        // Yields one frame before starting the download.
        yield return null;

        DownloadManager.LoadAsset("journalRegistrationAvatar.unity3d", 0, (path, asset, param) =>
        {
            GameObject dummyAvatar = asset as GameObject;
            // Placed at the standing point and kept across scene loads; OnDestroy destroys it.
            mDefaultAvatar = Instantiate(dummyAvatar, standingPiont, Quaternion.identity);
            mDefaultAvatar.name = "JournalLoadingAvatar";

            DontDestroyOnLoad(mDefaultAvatar);

            // hard define the layer of the avatar & its children.
            ChangeLayer(mDefaultAvatar, RaycastLayer.Avatar);

            mDefaultAvatar.SetActiveRecursively(true);

            // The camera stands 10 units along the avatar's forward axis, looks at a point 0.3
            // above its origin, then moves 0.022 up in its own frame.
            GetComponent<Camera>().transform.position = mDefaultAvatar.transform.position + mDefaultAvatar.transform.forward * 10;
            GetComponent<Camera>().transform.LookAt(mDefaultAvatar.transform.position + mDefaultAvatar.transform.up * 0.3f);
            GetComponent<Camera>().transform.Translate(Vector3.up * 0.022f);          
        }, typeof(GameObject), null, false, false, false, JournalManager.Instance.JournalOID);
    }

    /// <summary>
    /// Sets the layer on the object and its active descendants, since GetComponentsInChildren
    /// includes the root's own Transform; a null object does nothing.
    /// </summary>
    void ChangeLayer(GameObject gameObject, int layer)
    {
        if (gameObject != null)
        {
            foreach (Transform trans in gameObject.GetComponentsInChildren<Transform>())
            {
                trans.gameObject.layer = layer;
            }
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Created on the first render and reused; the shader is found by name.
        if (null == mat)
        {
            mat = new Material(Shader.Find("SnapShot Shader"));
        }
        mat.SetTexture("_MainTex", source);
        // Writes to the camera's target texture instead of to destination.
        Graphics.Blit(source, GetComponent<Camera>().targetTexture, mat);
    }
}
