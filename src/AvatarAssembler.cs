/*
 * Assembles a player avatar from a shared base body, a downloaded head and animation clips, and
 * passes it to a callback. LoadAvatar either clones a cached copy and calls back at once, or
 * starts an asynchronous chain: HandleBaseLoaded if the base is not yet held, then
 * HandleHeadLoaded, an optional property file, LoadAnimations and AnimationLoaded, and finally
 * Finalize, which caches a copy and invokes the callback. mBaseObject and mAnimObject carry the
 * avatar between these callbacks. avatarCache, animations and syncParent are static and shared by
 * all instances until Cleanup. AttachPlayerScripts and AttachSyncPlayerScripts then turn the
 * assembled object into a local player or a synchronized remote player.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarAssembler 
{
    /* Delegates */
    public delegate void LoadAvatarCallback(GameObject avatar, object param);

    /// <summary>
    /// Shared container for all remote player avatars, looked up or created once by
    /// AttachSyncPlayerScripts and then kept for every later call.
    /// </summary>
    private static GameObject syncParent = null;
    private GSFPlayerAvatar mGSFPlayerAvatar;     
    /// <summary>
    /// Inactive clones of finished avatars keyed by avatar oid. Finalize fills it and LoadAvatar
    /// reuses it to skip all downloads. 30 is only the initial capacity, not a limit.
    /// </summary>
    private static Dictionary<GSFOID,GameObject> avatarCache = new Dictionary<GSFOID, GameObject>(30);

    public EntityName entityName
    {
        get
        {
            // Returns null before LoadAvatar has created the base object, or after that object has
            // been destroyed, through Unity's overloaded bool check.
            if (!mBaseObject)
                return null;
            
            return mBaseObject.GetComponent<EntityName>();
        }
    }
    
    /// <summary>
    /// Destroys every cached avatar clone and the shared animation clips. Afterwards the next
    /// LoadAvatar downloads everything again, because both the cache and animations are empty.
    /// </summary>
    public static void Cleanup()
    {
        foreach (GameObject avatar in avatarCache.Values)
        {
            GameObject.DestroyImmediate(avatar);
        }
        
        avatarCache.Clear();

        if (animations != null)
        {
            foreach(Object obj in animations)
            {
                Object.DestroyImmediate(obj);
            }
        }

        animations = null;
    }
    
    /// <summary>
    /// URL-based avatar. With no GSFPlayerAvatar, the cache is never read or filled, no property
    /// file is loaded, and the head comes from this URL.
    /// </summary>
    public AvatarAssembler(string avatarDownloadURL, bool setActive)
    {
        mAvatarDownloadURL = avatarDownloadURL;
        mSetActive = setActive;
    }

    public AvatarAssembler(GSFPlayerAvatar gsfPlayerAvatar, bool setActive) 
    {
        mGSFPlayerAvatar = gsfPlayerAvatar;
        mSetActive = setActive;
    }
    
    /// <summary>
    /// Inactive avatar assembled on the given layer. SetLayer uses this layer only while mSetActive
    /// is false and the layer is not negative.
    /// </summary>
    public AvatarAssembler(GSFPlayerAvatar gsfPlayerAvatar, int layer)
    {
        mGSFPlayerAvatar = gsfPlayerAvatar;
        mSetActive = false;
        mLayer = layer;
    }
    
    /// <summary>
    /// Same as the layer constructor, but the base and head are instantiated at location instead of
    /// the origin.
    /// </summary>
    public AvatarAssembler(GSFPlayerAvatar gsfPlayerAvatar, Vector3 location, int layer)
    {
        mGSFPlayerAvatar = gsfPlayerAvatar;
        mSetActive = false;
        mLayer = layer;
        mAssemblingLocation = location;
    }
    
    public void LoadAvatar(LoadAvatarCallback callback)
    {
        LoadAvatar(callback, null);
    }
    
    /// <summary>
    /// Loads all the component of an avatar and assembles them together
    /// before returning it to the caller
    /// </summary>
    /// <param name="callback"> 
    /// A <see cref="LoadAvatarCallback"/>, LoadAvatarCallback - the method to call when finished loading
    /// and assembling the avatar.
    /// </param>
    /// <param name="param">
    /// A<see cref="System.Object"/> misc variable for storing any misc information you want returned in the callback.
    /// Not very useful, rethink what you are trying to do if you end up having to use this.  Currently unused by many
    /// if not all of the classes.
    /// </param>
    public void LoadAvatar(LoadAvatarCallback callback, object param)
    {
        // Callback and param are stored because the callback usually fires later, from Finalize at
        // the end of the download chain.
        mCallback = callback;

        mLoadAvatarCallbackParam = param;
        
        // Active mode replaces AvatarManager's current avatar object. Otherwise a new, independent
        // avatar is built.
        if (mSetActive)
        {
            if (AvatarManager.Instance.activeAvatarObject == null)
            {
                mBaseObject = Object.Instantiate(AvatarManager.Instance.baseAvatarObject, mAssemblingLocation, Quaternion.identity);
                mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;
                LoadHead(param);
            }
            else
            {
                // Need to go through this song and dance to keep the camera
                // on the portrait camera and to keep mounted animation.
                Transform currentTransform = AvatarManager.Instance.activeAvatarObject.transform;

                // If we are mounted we loose our camera when we destroy
                // the existing avatar
                GameObject camera = GameObject.Find("Portrait Camera");

                // The Portrait Camera is unparented before the old avatar is destroyed so that it
                // is not destroyed along with it. Its old local position and rotation are then
                // reapplied, now as world values.
                if (camera != null ) {
                    Vector3 pos = camera.transform.localPosition;
                    Quaternion rot = camera.transform.localRotation;
                    camera.transform.parent = null;
                    camera.transform.localPosition = pos;
                    camera.transform.localRotation = rot;
                }
            
                Object.Destroy(AvatarManager.Instance.activeAvatarObject);


                // Cache hit: the clone is placed where the old avatar stood and activated, because
                // cached copies are stored inactive. It is returned at once without the download
                // chain.
                if(mGSFPlayerAvatar != null && mGSFPlayerAvatar.avatar != null && avatarCache.ContainsKey(mGSFPlayerAvatar.avatar.oid)) {
                    mBaseObject = Object.Instantiate(avatarCache[mGSFPlayerAvatar.avatar.oid],currentTransform.position, currentTransform.rotation);
                    mBaseObject.SetActiveRecursively(true);
                    mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;

                    SetLayer();
                    
                    mCallback.Invoke(mBaseObject, mLoadAvatarCallbackParam);
                }
                else {
                    // Cache miss: a fresh base is created at the old avatar's pose, then the head
                    // download continues the chain.
                    mBaseObject = Object.Instantiate(AvatarManager.Instance.baseAvatarObject, currentTransform.position, currentTransform.rotation);
                    mBaseObject.SetActiveRecursively(true);
                    mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;
                    LoadHead(param);
                }
            }

            // While the player is mounted, the interacting script replays its animation on the new
            // avatar's Animation component so the mounted animation carries over.
            if(LDScriptManager.Instance.playerMounted)
            {
                // Set the animations on the cart
                if(LDScriptManager.Instance.interactingScript!=null &&
                   mAnimObject!=null) {

                    LDScriptManager.Instance.interactingScript.ReplayAnimationOnNewAvatar(mAnimObject.GetComponent<Animation>());
                }
            }
        }
        else
        {
            // Cache hit for a non-active avatar: the same steps as the active case, but at
            // mAssemblingLocation, and the return skips the loading code below.
            if(mGSFPlayerAvatar != null && mGSFPlayerAvatar.avatar != null && avatarCache.ContainsKey(mGSFPlayerAvatar.avatar.oid)) {
                mBaseObject = Object.Instantiate(avatarCache[mGSFPlayerAvatar.avatar.oid],mAssemblingLocation, Quaternion.identity);
                mBaseObject.SetActiveRecursively(true);
                mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;
                
                SetLayer();
                
                mCallback.Invoke(mBaseObject, mLoadAvatarCallbackParam);
                
                return;
            }
            
            // The base body is downloaded only while AvatarManager has none. HandleBaseLoaded
            // stores it there so later assemblies instantiate it directly.
            if (AvatarManager.Instance.baseAvatarObject == null )
                DownloadManager.LoadAsset("Player_Base.unity3d", new DownloadManager.LoadAssetCallback(HandleBaseLoaded), typeof(GameObject),  param, true);
            else // Base already acquired...
            {
                mBaseObject = Object.Instantiate(AvatarManager.Instance.baseAvatarObject, mAssemblingLocation, Quaternion.identity);
                mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;
                LoadHead(param);
            }
        }
    }

    /// <summary>
    /// Makes the assembled avatar the locally controlled player by adding two colliders, a
    /// rigidbody that cannot rotate, a PlayerController with fixed speeds, movement notification,
    /// emotes, a portrait and click handling. It needs mBaseObject, so it must run after LoadAvatar
    /// has created it.
    /// </summary>
    public void AttachPlayerScripts()
    {
        SphereCollider sphereCollider = mBaseObject.AddComponent<SphereCollider>();
		sphereCollider.radius = 0.22f;
		sphereCollider.center = new Vector3(0.0f, 0.2f, 0.0f);

        BoxCollider boxCollider = mBaseObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(0.2729179f, 0.25f, 0.3224264f);
		boxCollider.center = new Vector3(0.0f, 0.46f, 0.0f);

        Rigidbody rigidbody = mBaseObject.AddComponent<Rigidbody>();
		rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

        PlayerController playerController = mBaseObject.AddComponent<PlayerController>();
		playerController.forwardWalkingSpeed = 17.4f;
		playerController.runSpeed = 46.0f;
		playerController.slowRunSpeed = 17.4f;
		playerController.currentSpeed = 46.0f;
		playerController.stepHeight = 0.25f;
		playerController.airFricition = 0.7f;
		playerController.colliderLayers = RaycastLayer.playerCollisionMask;

        // If ConsumableItemsManager holds an active state, the new controller starts with it.
        if(ConsumableItemsManager.Instance.activePlayerState != null) {
            playerController.ApplyControllerState(ConsumableItemsManager.Instance.activePlayerState);
        }

        mBaseObject.AddComponent<SyncMoveNotifier>();
		EmoteController emoteController = mBaseObject.AddComponent<EmoteController>();
        
        if(AvatarManager.Instance.globalEmotes != null) {
            emoteController.LoadEmotes(AvatarManager.Instance.globalEmotes.GetChild("Emotes"));
        }
        else {
            Debug.LogWarning("GLOBAL EMOTES WAS NULL!");
        }

        mBaseObject.AddComponent<AvatarPortrait>();
        mBaseObject.AddComponent<Properties>().clickable = true;
    }

    /// <summary>
    /// Sets up an avatar for another player, returning early if there is no local PlayerController
    /// or no assembled base. The base is named SYNC_ plus the oid as a long and placed at the spawn
    /// pose. It is then wrapped in its own container under the shared sync parent, and
    /// SyncMoveController receives that container as syncContainer.
    /// </summary>
    public void AttachSyncPlayerScripts(PlayerInstancesManager.SpawnInfo info)
    {
        if (PlayerController.Instance == null)
            return;

        if (mBaseObject == null)
            return;

        mBaseObject.name = "SYNC_" + info.oid.ToLong();

        mBaseObject.transform.position = info.pos;

        mBaseObject.transform.rotation = info.rot;

        // Looked up by name first so an existing _SYNC_Parent in the scene is reused; it is
        // created only if none exists.
        if (syncParent == null)
            syncParent = GameObject.Find("_SYNC_Parent");

        if (syncParent == null)
            syncParent = new GameObject("_SYNC_Parent");

        GameObject actualParent = new GameObject(mBaseObject.name);
        actualParent.transform.parent = syncParent.transform;
        mBaseObject.transform.parent = actualParent.transform;
        // Every active child goes on the NPCSyncPlayer layer, overriding the layer SetLayer chose
        // during assembly.
        SetLayersInChildren(mBaseObject, RaycastLayer.NPCSyncPlayer);

        CapsuleCollider collider = mBaseObject.AddComponent<CapsuleCollider>();
        collider.radius = 0.23f;
        collider.height = 0.65f;
        collider.center = new Vector3(0, 0.3f, 0);

        Rigidbody rigidbody = mBaseObject.AddComponent<Rigidbody>();
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        rigidbody.mass = SyncMoveController.playerMass;

        Properties prop = mBaseObject.AddComponent<Properties>();
        prop.clickable = true;
        prop.RadialType = RadialMenuManager.RadialType.P2P;
        prop.gsfOid = info.oid;

        EmoteController emoteController = mBaseObject.AddComponent<EmoteController>();
        if (emoteController == null)
            return;

        if( AvatarManager.Instance.globalEmotes != null ) {
            emoteController.LoadEmotes(AvatarManager.Instance.globalEmotes.GetChild("Emotes"));
        }

        // add entity name script
        EntityName entity = mBaseObject.AddComponent<SwitchZingEntityName>();
        entity.SetName(info.playerName);
        entity.visible = true;

        SyncMoveController syncMove = mBaseObject.AddComponent<SyncMoveController>();
        syncMove.syncContainer = actualParent.transform;
        syncMove.oid = info.oid;

        syncMove.Init(info.animationRotation);

        // Assumes the base object carries CharacterAnimations, which is switched to the
        // sync-player animation type and the 3d set.
        mBaseObject.GetComponent<CharacterAnimations>().CharacterAnimationsType = CharacterAnimations.CharAnimType.SyncPlayerAnim;
        mBaseObject.GetComponent<CharacterAnimations>().SwitchSet("3d");

        // The rotation from info.rot set earlier is replaced by info.animationRotation after
        // SyncMoveController.Init.
        mBaseObject.transform.rotation = info.animationRotation;

        if(!mBaseObject.GetComponent<RadialMenuPosition>()) {
            mBaseObject.AddComponent<RadialMenuPosition>();
        }
    }
    
    /// <summary>
    /// Downloads the head from the constructor's URL if one was given, otherwise from the GSF
    /// avatar's model. Both paths end in HandleHeadLoaded, with param passed through.
    /// </summary>
    private void LoadHead(object param)
    {
        if (mAvatarDownloadURL != null && mAvatarDownloadURL != "")
            DownloadManager.LoadAsset(mAvatarDownloadURL, new DownloadManager.LoadAssetCallback(HandleHeadLoaded), typeof(GameObject),param, true, true);
        else
            DownloadManager.LoadAsset(mGSFPlayerAvatar.avatar.model, new DownloadManager.LoadAssetCallback(HandleHeadLoaded), typeof(GameObject),param, true );
    }

    private AvatarAssembler.LoadAvatarCallback mCallback;
    private object mLoadAvatarCallbackParam;
    private string mAvatarDownloadURL;
    private bool mSetActive;

    private GameObject mBaseObject;
    private GameObject mAnimObject;

    /// <summary>
    /// Download callback for the shared base. It instantiates the base for this avatar, stores the
    /// asset in AvatarManager for reuse, then requests the head from the URL or the model.
    /// </summary>
    private void HandleBaseLoaded(string path, object obj, object param)
    {
        mBaseObject = Object.Instantiate(obj as GameObject, mAssemblingLocation, Quaternion.identity);
        mAnimObject = mBaseObject.GetComponentInChildren<Animation>().gameObject;
        AvatarManager.Instance.baseAvatarObject = obj as GameObject;

        if (mAvatarDownloadURL != null && mAvatarDownloadURL != "")
            DownloadManager.LoadAsset(mAvatarDownloadURL, new DownloadManager.LoadAssetCallback(HandleHeadLoaded), typeof(GameObject),param, true);
        else
            DownloadManager.LoadAsset(mGSFPlayerAvatar.avatar.model, new DownloadManager.LoadAssetCallback(HandleHeadLoaded), typeof(GameObject),param, true);
    }

    /// <summary>
    /// Head download callback. The head asset's materials are read first, old head and ear meshes
    /// are removed, and the new meshes are bound to the base skeleton. The same materials then go
    /// to every other body renderer. Finally a fresh AvatarProperty is added: GSF avatars load
    /// their property file first, while URL avatars go straight to LoadAnimations.
    /// </summary>
    private void HandleHeadLoaded(string path, object headObject, object param)
    {
        GameObject headGameObj = Object.Instantiate(headObject as GameObject, mAssemblingLocation, Quaternion.identity);
        // The materials come from the first SkinnedMeshRenderer found in the head instance.
        // headGameObj is destroyed inside AddNewHead, so they must be read before that call.
        Material[] activeMaterials = headGameObj.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials;
        RemoveHead();
        AddNewHead(headGameObj);
        SwapHeadMaterials(activeMaterials);
        
        SetLayer();

        foreach (SkinnedMeshRenderer renderer in mBaseObject.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            renderer.updateWhenOffscreen = true;
        }
        
        AvatarProperty avatarProperty = mBaseObject.GetComponent<AvatarProperty>();
        
        // Any existing AvatarProperty is replaced by a fresh one, so the groups read by
        // OnSerializeFrom start empty.
        if (avatarProperty != null)
            Object.Destroy(avatarProperty);
        
        avatarProperty = mBaseObject.AddComponent<AvatarProperty>();
        

        if(mGSFPlayerAvatar!=null) {
            ReadAvatarPropertyFile(mGSFPlayerAvatar.avatar, avatarProperty);            
        }
        else {
            LoadAnimations(param);
        }


    }

    /// <summary>
    /// Active avatars, and those built without a layer (mLayer stays -1), use the Avatar layer; all
    /// others use the constructor's layer.
    /// </summary>
    private void SetLayer()
    {
        if (mSetActive || mLayer < 0)
            SetLayersInChildren(mBaseObject, RaycastLayer.Avatar);
        else
            SetLayersInChildren(mBaseObject, mLayer);
    }
    
    private void RemoveHead()
    {
        SkinnedMeshRenderer[] renderers = mAnimObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach(SkinnedMeshRenderer renderer in renderers)
        {
            // The name match is case-insensitive, so "Head_mesh" and "EARS" both count.
            // Object.Destroy takes effect at the end of the frame, not immediately.
            if(renderer.gameObject.name.ToLower().Contains("head") || renderer.gameObject.name.ToLower().Contains("ears")) {
                Object.Destroy(renderer.gameObject);   
            }
        }
    }
    
    /// <summary>
    /// Only transforms whose name contains "mesh", inactive ones included, are copied onto the
    /// base. The temporary head instance is then destroyed.
    /// </summary>
    private void AddNewHead(GameObject headObject)
    {
        Transform[] transforms = headObject.GetComponentsInChildren<Transform>(true);
        foreach(Transform thistransform in transforms)
        {
            if (thistransform.gameObject.name.ToLower().Contains("mesh"))
                AddMesh(thistransform.GetComponent<SkinnedMeshRenderer>());
        }

        Object.Destroy(headObject);
    }

    /// <summary>
    /// The copied mesh is parented under the animated object, and its bones are rebound by name to
    /// the base skeleton so it deforms with the body's animation.
    /// </summary>
    private void AddMesh(SkinnedMeshRenderer source)
    {
        GameObject newHead = Object.Instantiate(source.gameObject, mAssemblingLocation, Quaternion.identity);
        newHead.transform.parent = mAnimObject.transform;

        SkinnedMeshRenderer headMeshRenderer = newHead.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        AddBoneWeights(source, headMeshRenderer, mAnimObject.transform);

        headMeshRenderer.updateWhenOffscreen = true;
    }
    
    /// <summary>
    /// Skips head and ear renderers using the same name test as RemoveHead. Every other renderer,
    /// inactive ones included, gets the head asset's materials.
    /// </summary>
    private void SwapHeadMaterials(Material[] headMaterials)
    {
        SkinnedMeshRenderer[] renderers = mBaseObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach(SkinnedMeshRenderer renderer in renderers)
        {
            if (!renderer.gameObject.name.ToLower().Contains("head") &&
               !renderer.gameObject.name.ToLower().Contains("ears")) {

                renderer.sharedMaterials = headMaterials;
            }
        }
    }
    
    private GameObject CreateBaseObject(string name, GameObject parent)
    {
        GameObject target = new GameObject();
        target.name = name;
        target.transform.parent = parent.transform;
        target.AddComponent(typeof(SkinnedMeshRenderer));
        return target;
    }
    
    /// <summary>
    /// Rebuilds toRenderer's bone array in fromRenderer's bone order, finding under root a
    /// transform with each bone's name. Bones with no matching name are left out, so the result can
    /// be shorter than the source array.
    /// </summary>
    public static void AddBoneWeights(SkinnedMeshRenderer fromRenderer, SkinnedMeshRenderer toRenderer, Transform root)
    {
        List<Transform> newTransforms = new List<Transform>();
        
        for(int index = 0; index < fromRenderer.bones.Length; ++index )
        {
            Transform transform = GetTransform(root, fromRenderer.bones[index].name);
            
            if(transform != null) { 
                newTransforms.Add(transform);
            }
        }
        
        toRenderer.bones = newTransforms.ToArray();
    }
    
    private bool ContainsBone(SkinnedMeshRenderer renderer, string boneName)
    {
        for(int index = 0; index < renderer.bones.Length; ++index )
        {
            if (renderer.bones[index].name == boneName)
                return true;
        }
        
        return false;
    }

    private static Object[] animations = null;
    private int mAnimationsCount;
    private SkinnedMeshRenderer mHead;
    private SkinnedMeshRenderer mEars;
    private int mLayer = -1;
    private Vector3 mAssemblingLocation = Vector3.zero;

    /// <summary>
    /// Searches all descendants of root, inactive ones included, and returns the first transform
    /// whose name matches exactly, or null if none does.
    /// </summary>
    private static Transform GetTransform(Transform root, string name)
    {
        Component[] transforms = root.GetComponentsInChildren(typeof(Transform), true);
        
        foreach (Transform target in transforms)
        {
            if(target.name == name) 
            {
                return target;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Only active children are changed, because GetComponentsInChildren is called without
    /// includeInactive.
    /// </summary>
    private void SetLayersInChildren(GameObject gameObject, int layer)
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform target in transforms)
        {
            target.gameObject.layer = layer;
        }
    }
    
    /// <summary>
    /// Loads the first "Text" asset whose name ends in "_Property.txt" into avatarProptery and
    /// continues in LoadAvatarPropertyCallback; the return keeps later matches from loading. With
    /// no such asset the chain goes straight on to LoadAnimations, so Finalize is still reached.
    /// </summary>
    public void ReadAvatarPropertyFile(GSFAvatar gsfAvatar, AvatarProperty avatarProptery)
    {        
        List<GSFAsset> textAssets;        
        
        if (gsfAvatar.AssetMap.TryGetValue("Text", out textAssets))
        {
            foreach (GSFAsset textAsset in textAssets)
            {
                if (!textAsset.resName.EndsWith("_Property.txt"))
                    continue;
                
                DownloadManager.LoadAsset(textAsset, new DownloadManager.LoadAssetCallback(LoadAvatarPropertyCallback), 
                                          typeof(TreeNode), avatarProptery, true);
                
                return;
            }            
        }

        Debugger.LogWarning("Avatar property file not found");
        LoadAnimations(mLoadAvatarCallbackParam);
    }
    
    /// <summary>
    /// Reads each child of an AvatarProperty root into the component; a root with another tag or no
    /// children is ignored. LoadAnimations gets the stored LoadAvatar param because this callback's
    /// param is the AvatarProperty.
    /// </summary>
    private void    LoadAvatarPropertyCallback(string path, object nodeObj, object param)
    {
        TreeNode o = nodeObj as TreeNode;
        AvatarProperty avatarProptery = (AvatarProperty)param;
        
        if (o.TagIs("AvatarProperty") && o.hasChildren)
        {
            foreach (TreeNode node in o.children)
            {
                OnSerializeFrom(node, avatarProptery);
            }
        }   
        
        LoadAnimations(mLoadAvatarCallbackParam);
    }
    
    /// <summary>
    /// mAnimationsCount counts outstanding animation downloads; each AnimationLoaded decrements it
    /// and Finalize runs at zero. On first use the shared allAnimations001 bundle is requested. If
    /// clips are already held, they are copied now and the count starts at 1 as a hold, released at
    /// the end. Example: clips held plus two Animation_Unity3D assets gives 1, then 3, then 2 after
    /// the release, and the two callbacks bring it to 0. With no extra assets it goes from 1 to 0
    /// and Finalize runs here.
    /// </summary>
    private void    LoadAnimations(object param)
    {
        bool holdFinalize = animations != null;
        if (animations == null )
        {
            mAnimationsCount = 0;
            foreach(KeyValuePair<string, GSFAsset> pair in AvatarManager.Instance.globalAnimationUrls )
            {
                if (pair.Key == "allAnimations001.unity3d") 
                {
                    mAnimationsCount++;

                    DownloadManager.LoadAsset(pair.Value, new DownloadManager.LoadAssetCallback(AnimationLoaded),
                                              typeof(AssetBundle), param, true, false, true, null, null);
                
                    break;
                }
            }
        }
        else
        {
            // Copy animations if we have them already...
            mAnimationsCount = 1;
            CopyAnimations(false, param);
        }

        List<GSFAsset> unity3Ds;
        
        // Extra animation bundles are read from ClientManager's active player avatar, not from
        // mGSFPlayerAvatar.
        if (ClientManager.Instance.player.activePlayerAvatar.avatar.AssetMap.TryGetValue("Animation_Unity3D", out unity3Ds))
        {
            foreach (GSFAsset unity3D in unity3Ds)
            {
                mAnimationsCount++;

                DownloadManager.LoadAsset(unity3D, new DownloadManager.LoadAssetCallback(AnimationLoaded),
                                          typeof(AssetBundle), param, true, false, true, null, null);
            }
        }

        if (holdFinalize && --mAnimationsCount == 0)
            Finalize(param);

    }
    
    /// <summary>
    /// Each bundle's clips replace the shared animations array, are kept across scene loads and are
    /// copied onto this avatar. The count is decremented even when the bundle is null, so Finalize
    /// is still reached.
    /// </summary>
    private void    AnimationLoaded(string path, object gameObj, object param)
    {
        AssetBundle animationObject = gameObj as AssetBundle;
        
        if (animationObject != null)
        {
            animations = animationObject.LoadAllAssets(typeof(AnimationClip));
            
            foreach(Object o in animations)
            {
                AnimationClip clip = o as AnimationClip;
                Object.DontDestroyOnLoad(clip);
            }

            CopyAnimations(false, null);
            
        }
        
        if (--mAnimationsCount == 0 )
            Finalize(param);

    }
    
    /// <summary>
    /// A clip whose name already exists on the base's Animation replaces that clip through
    /// CharacterAnimations.Replace; a clip with a new name is added.
    /// </summary>
    private void CopyAnimations(bool finalize, object param)
    {        
        CharacterAnimations baseanimations = mBaseObject.GetComponent<CharacterAnimations>();

        foreach(Object o in animations)
        {
            AnimationClip clip = o as AnimationClip;
            
            if(baseanimations.animationObject[clip.name]!=null) {
                baseanimations.Replace(baseanimations.animationObject[clip.name].clip, clip);
            }
            else {
                baseanimations.animationObject.AddClip(clip, clip.name);
            }
        }
        
        if(finalize)
            Finalize(param);

    }
    
    /// <summary>
    /// The first finished assembly for each avatar oid stores an inactive clone in avatarCache that
    /// survives scene loads. The caller gets mBaseObject itself, not the copy.
    /// </summary>
    private void Finalize(object param)
    {
        if (mGSFPlayerAvatar != null && mGSFPlayerAvatar.avatar != null && !avatarCache.ContainsKey(mGSFPlayerAvatar.avatar.oid)) {
            // create copy for cache
            GameObject copy = GameObject.Instantiate(mBaseObject);
            GameObject.DontDestroyOnLoad(copy);
            copy.SetActiveRecursively(false);
            avatarCache.Add(mGSFPlayerAvatar.avatar.oid, copy);
        }

        mCallback(mBaseObject, param);
    }
    
    /// <summary>
    /// Only Group nodes are read, each adding its string value to the property's groups; other tags
    /// are ignored.
    /// </summary>
    public void OnSerializeFrom(TreeNode node, AvatarProperty avatarProptery)
    {        
        if (node.TagIs("Group"))
        {
            avatarProptery.groups.Add(node.AsString());
        }
    }
}
