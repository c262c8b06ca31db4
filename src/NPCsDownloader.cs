/*
 * Downloads the assets of each NPC set through Npcs, builds every NPC in the scene and broadcasts
 * EventName once all are handled. DownloadNPC first gives each NPC an NPCAssets record and counts,
 * in assetCount, the downloads that will report back. It then starts those downloads, each tagged
 * with its asset-map key and NPC index. Every completion handler fills the record at that index
 * and raises countDownloads; the handler that makes it equal assetCount calls LoadAssets, which
 * instantiates and configures the NPC. CheckLoadingCompleted compares mNPCLoaded with the NPC
 * count, then notifies listeners and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCsDownloader : MonoBehaviour
{
    /// <summary>
    /// Per-NPC download state. Its index in mNPCAssets equals the NPC's index in mNPCs, which is
    /// how the handlers find it when they are given only that index. assetCount is the number of
    /// completions expected and countDownloads the number received so far.
    /// </summary>
    private class NPCAssets
    {
        public string npcName;
        public string npcEntityName;
        public string npcURL;
        public NPCController script;
        public GameObject location;
        public GameObject npcObject;
        public GameObject npcIntro;
        public TreeNode animation;
        public TreeNode relationships;
        public Texture2D portrait;
        public int countDownloads;
        /// <summary>
        /// Caption lists are filled by HandleCaptionLoaded and later assigned to the controller as
        /// the same list objects.
        /// </summary>
        public List<string> welcomeCaption = new List<string>();
        public List<string> goodbyeCaption = new List<string>();
        public List<string> buyCaption = new List<string>();
        public List<string> noMoneySelectedItem = new List<string>();
        public List<string> lockedSelectedItem = new List<string>();
        public List<string> goodSelectedItem = new List<string>();
        public List<GSFAsset> spawnAssets;
        public GSFAsset uiSkin;
        public GSFAsset uiSkinText;
        public NPCController.NPCSize NPCSize;
        /// <summary>
        /// Both flags stay true unless the NPC's details set the matching tag to No.
        /// </summary>
        public bool facePlayer = true;
        public bool allowTasks = true;
        public int assetCount;
        public float screenOffset;

        public string skillName = string.Empty;
        /// <summary>
        /// A non-empty partnerName makes LoadAssets set up a TriggerNPCTask that points at that
        /// NPC.
        /// </summary>
        public string partnerName = string.Empty;
    }

    /// <summary>
    /// Root object that every built NPC is parented to; it is created on the first download if
    /// absent.
    /// </summary>
    private GameObject mNPCParent;

    private List<NPCAssets> mNPCAssets = new List<NPCAssets>();
    private List<GSFNPC> mNPCs;
    /// <summary>
    /// Maps NPC oid to spawn-point number. GetSpawnAsset reads it with the indexer, so each NPC
    /// with a non-empty Location_Unity3D list needs an entry before downloading starts.
    /// </summary>
    private Dictionary<GSFOID, int> mNPCLocations = new Dictionary<GSFOID, int>();
    /// <summary>
    /// Broadcast with a null payload once every NPC has been built or skipped.
    /// </summary>
    public string EventName;
    /// <summary>
    /// Counts finished NPCs, whether LoadAssets built them or they were skipped for missing assets
    /// or a missing prefab.
    /// </summary>
    private int mNPCLoaded;

    public static string SpawnPointDefault = "SpawnPoint_Default";
    /// <summary>
    /// Prefix that the location number is appended to; location 3 gives SpawnPoint_3.
    /// </summary>
    public static string SpawnPoint = "SpawnPoint_";


    /// <summary>
    /// Write-only. It must be set before DownloadNPC runs, since both passes and
    /// CheckLoadingCompleted read its Count.
    /// </summary>
    public List<GSFNPC> Npcs
    {
        set
        {
            mNPCs = value;
        }
    }

    public Dictionary<GSFOID, int> NPCLocations
    {
        get
        {
            return mNPCLocations;
        }
    }


    private IEnumerator DownloadNPC()
    {
        DownloadManager.currentSceneIdForCache = DownloadManager.currentSceneId;

        if (mNPCParent == null)
        {
            mNPCParent = new GameObject("_NPC_Parent");
        }

        // Counting pass: the increments here must mirror the downloads started in the second pass,
        // or countDownloads never equals assetCount and the NPC is never built. Config_Text and
        // Store images are only stored, never downloaded, so they are not counted. Example: one
        // prefab named with NPC, plus Location, Text, Relationship_Text and one Portraits image,
        // gives assetCount 5.
        for (int npcIndex = 0; npcIndex < mNPCs.Count; npcIndex++)
        {
            NPCAssets newAsset = new NPCAssets();
            mNPCAssets.Add(newAsset);

            // Only NPCs with all four required keys get counts; the others keep assetCount 0 and
            // are settled in the second pass.
            if (NPCHasProperAssets(mNPCs[npcIndex].assetMap))
            {
                foreach (var pair in mNPCs[npcIndex].assetMap)
                {
                    if (pair.Value.Count <= 0)
                    {
                        continue;
                    }
                    else if (pair.Key == "Prefab_Unity3D")
                    {
                        foreach (GSFAsset asset in pair.Value)
                        {
                            if (asset.resName.Contains("NPC"))
                            {
                                mNPCAssets[npcIndex].assetCount++;
                            }
                        }
                    }
                    else if (pair.Key == "Location_Unity3D" || pair.Key == "Text" || pair.Key == "Relationship_Text" || pair.Key == "LocalizedText")
                    {
                        mNPCAssets[npcIndex].assetCount++;
                    }
                    else if (pair.Key == "Intro_Unity3D" && !USHUDInterface.Instance.springZoneUnlocked)
                    {
                        mNPCAssets[npcIndex].assetCount++;
                    }
                    else if (pair.Key == "Localized_Data")
                    {
                        if (pair.Value.Count > 0)
                            mNPCAssets[npcIndex].assetCount++;
                    }
                    else if (pair.Key == "Images")
                    {
                        foreach (GSFAsset asset in pair.Value)
                        {
                            if (asset.resName.Contains("Portraits"))
                            {
                                mNPCAssets[npcIndex].assetCount++;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.Log(string.Format("Npc {0} doesn't have proper assets!", mNPCs[npcIndex].oid));
            }
        }

        // Download pass: the coroutine yields only on empty lists, so all other downloads start in
        // the same frame and complete through the handlers.
        for (int npcIndex = 0; npcIndex < mNPCs.Count; npcIndex++)
        {
            if (NPCHasProperAssets(mNPCs[npcIndex].assetMap))
            {
                foreach (var pair in mNPCs[npcIndex].assetMap)
                {
                    // An empty list yields a frame and is then skipped, as in the counting pass.
                    if (pair.Value.Count <= 0)
                    {
                        yield return 0;
                        continue;
                    }

                    // The key and NPC index travel as the download's param. Every handler casts it
                    // back to KeyValuePair<string, int>, so this type must not change.
                    var data = new KeyValuePair<string, int>(pair.Key, npcIndex);
                    if (pair.Key == "Prefab_Unity3D")
                    {
                        foreach (GSFAsset asset in pair.Value)
                        {
                            if (asset.resName.Contains("NPC"))
                            {
                                // Each asset whose name contains NPC sets npcName and npcURL and
                                // starts one download, matching the one-per-asset count above.
                                mNPCAssets[data.Value].npcName = asset.resName;
                                mNPCAssets[data.Value].npcURL = asset.fullUrl;
                                DownloadManager.LoadAsset(asset, HandleGOLoaded, typeof(GameObject), data, false, false);
                            }
                        }
                    }
                    else if (pair.Key == "Location_Unity3D")
                    {
                        // The whole list goes to the controller, but only the spawn point picked
                        // by GetSpawnAsset is downloaded.
                        mNPCAssets[npcIndex].spawnAssets = pair.Value;

                        GSFAsset asset = GetSpawnAsset(mNPCs[npcIndex].oid, pair.Value);
                        DownloadManager.LoadAsset(asset, HandleGOLoaded, typeof(GameObject), data, false, false);
                    }
                    else if (pair.Key == "Intro_Unity3D")
                    {
                        // Once the spring zone is unlocked this download is skipped, as in the
                        // counting pass, so npcIntro stays null and no intro is attached.
                        if (!USHUDInterface.Instance.springZoneUnlocked)
                            DownloadManager.LoadAsset(pair.Value[0], HandleGOLoaded, typeof(GameObject), data, false, false);
                    }
                    else if (pair.Key == "Text")
                    {
                        DownloadManager.LoadAsset(pair.Value[0], HandleTNLoaded, typeof(TreeNode), data, false, false);
                    }
                    else if (pair.Key == "Relationship_Text")
                    {
                        DownloadManager.LoadAsset(pair.Value[0], HandleTNLoaded, typeof(TreeNode), data, false, false);
                    }
                    else if (pair.Key == "Config_Text")
                    {
                        // Stored for the controller only; nothing is downloaded, so it is not
                        // counted.
                        mNPCAssets[npcIndex].uiSkinText = pair.Value[0];
                    }
                    else if (pair.Key == "Images")
                    {
                        foreach (GSFAsset asset in pair.Value)
                        {
                            if (asset.resName.Contains("Portraits"))
                            {
                                DownloadManager.LoadAsset(asset, HandlePortraitLoaded, typeof(Texture2D), data, false, false);
                            }
                            else if (asset.resName.Contains("Store"))
                            {
                                mNPCAssets[npcIndex].uiSkin = asset;
                            }
                        }
                    }
                    else if (pair.Key == "LocalizedText")
                    {
                        DownloadManager.LoadAsset(pair.Value[0], HandleCaptionLoaded, typeof(TreeNode), data, false, false);
                    }
                    else if (pair.Key == "Localized_Data")
                    {
                        if (pair.Value.Count > 0)
                            DownloadManager.LoadAsset(pair.Value[0], OnNpcDetailsLoaded, typeof(TreeNode), data, false, false);
                    }
                }
            }
            else
            {
                // An NPC without the required assets counts as loaded with nothing built, which
                // lets CheckLoadingCompleted still reach mNPCs.Count.
                mNPCLoaded += 1;
                CheckLoadingCompleted();
            }
        }
    }

    /// <summary>
    /// Completion for the prefab, location and intro downloads, routed by key into the matching
    /// field.
    /// </summary>
    void HandleGOLoaded(string path, object gameObj, object param)
    {
        KeyValuePair<string, int> data = (KeyValuePair<string, int>)param;
        if (data.Key == "Location_Unity3D")
        {
            mNPCAssets[data.Value].location = gameObj as GameObject;
        }
        else if (data.Key == "Prefab_Unity3D")
        {
            mNPCAssets[data.Value].npcObject = gameObj as GameObject;
        }
        else if (data.Key == "Intro_Unity3D")
        {
            mNPCAssets[data.Value].npcIntro = gameObj as GameObject;
        }

        mNPCAssets[data.Value].countDownloads++;

        // The test is equality, not greater-or-equal, so LoadAssets runs once, on the last
        // expected completion, whichever handler receives it.
        if (mNPCAssets[data.Value].countDownloads == mNPCAssets[data.Value].assetCount)
        {
            LoadAssets(data.Value);
        }
    }

    /// <summary>
    /// Portrait completion: stores the texture and runs the same count check as the other handlers.
    /// </summary>
    void HandlePortraitLoaded(string path, object texture, object param)
    {
        KeyValuePair<string, int> data = (KeyValuePair<string, int>)param;
        mNPCAssets[data.Value].portrait = texture as Texture2D;

        mNPCAssets[data.Value].countDownloads++;

        if (mNPCAssets[data.Value].countDownloads == mNPCAssets[data.Value].assetCount)
        {
            LoadAssets(data.Value);
        }
    }

    /// <summary>
    /// Parses the Localized_Data children by tag. Size Medium or Large maps to that size, and any
    /// other value maps to Small. FacePlayer and AllowTasks change only on No, and unknown tags are
    /// ignored.
    /// </summary>
    public void OnNpcDetailsLoaded(string path, object treeNode, object param)
    {
        KeyValuePair<string, int> data = (KeyValuePair<string, int>)param;
        foreach (TreeNode tn in (treeNode as TreeNode).children)
        {
            if (tn.tag == "Size")
            {
                if (tn.value.ToString() == "Medium")
                {
                    mNPCAssets[data.Value].NPCSize = NPCController.NPCSize.Medium;
                }
                else if (tn.value.ToString() == "Large")
                {
                    mNPCAssets[data.Value].NPCSize = NPCController.NPCSize.Large;
                }
                else
                {
                    mNPCAssets[data.Value].NPCSize = NPCController.NPCSize.Small;
                }
            }
            else if (tn.tag == "FacePlayer")
            {
                if (tn.value.ToString() == "No")
                {
                    mNPCAssets[data.Value].facePlayer = false;
                }
            }
            else if (tn.tag == "AllowTasks")
            {
                if (tn.value.ToString() == "No")
                {
                    mNPCAssets[data.Value].allowTasks = false;
                }
            }
            else if (tn.tag == "Name")
            {
                mNPCAssets[data.Value].npcEntityName = tn.AsString();
            }
            else if (tn.tag == "ScreenOffset")
            {
                mNPCAssets[data.Value].screenOffset = tn.AsFloat();
            }
            else if (tn.tag == "Skill")
            {
                mNPCAssets[data.Value].skillName = tn.AsString();
            }
            else if (tn.tag == "PartnerName")
            {
                mNPCAssets[data.Value].partnerName = tn.AsString();
            }
        }

        mNPCAssets[data.Value].countDownloads++;

        if (mNPCAssets[data.Value].countDownloads == mNPCAssets[data.Value].assetCount)
        {
            LoadAssets(data.Value);
        }
    }

    /// <summary>
    /// Fills the caption lists from tags CWelcome0 to CWelcome20, and 0 to 2 for the other groups.
    /// Each matching tag's string is passed to Localization.Instance.Get and the result appended in
    /// child order. Only welcomeCaption is cleared first; the other lists are appended to.
    /// </summary>
    public void HandleCaptionLoaded(string path, object treeNode, object param)
    {
        KeyValuePair<string, int> data = (KeyValuePair<string, int>)param;

        mNPCAssets[data.Value].welcomeCaption.Clear();

        foreach (TreeNode tn in (treeNode as TreeNode).children)
        {
            for (int i = 0; i < 21; i++)
            {
                if (tn.TagIs("CWelcome" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].welcomeCaption.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (tn.TagIs("CGoodBye" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].goodbyeCaption.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (tn.TagIs("CBuy" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].buyCaption.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (tn.TagIs("CGoodItemSelect" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].goodSelectedItem.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (tn.TagIs("CNoMoneyItemSelect" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].noMoneySelectedItem.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

            for (int i = 0; i < 3; i++)
            {
                if (tn.TagIs("CLockedItemSelect" + (i == 0 ? "0" : i.ToString())))
                {
                    mNPCAssets[data.Value].lockedSelectedItem.Add(Localization.Instance.Get(tn.AsString()));
                }
            }

        }

        mNPCAssets[data.Value].countDownloads++;

        if (mNPCAssets[data.Value].countDownloads == mNPCAssets[data.Value].assetCount)
        {
            LoadAssets(data.Value);
        }
    }

    /// <summary>
    /// Stores the Text asset as the tree later passed as emoteTreeNode and Relationship_Text as the
    /// relationship tree, then runs the shared count check.
    /// </summary>
    void HandleTNLoaded(string path, object treeNode, object param)
    {
        KeyValuePair<string, int> data = (KeyValuePair<string, int>)param;

        if (data.Key == "Text")
        {
            mNPCAssets[data.Value].animation = treeNode as TreeNode;
        }
        else if (data.Key == "Relationship_Text")
        {
            mNPCAssets[data.Value].relationships = treeNode as TreeNode;
        }

        mNPCAssets[data.Value].countDownloads++;

        if (mNPCAssets[data.Value].countDownloads == mNPCAssets[data.Value].assetCount)
        {
            LoadAssets(data.Value);
        }
    }

    /// <summary>
    /// Builds one NPC from its downloaded assets. Without a prefab nothing is built, but the NPC
    /// still counts as loaded.
    /// </summary>
    private void LoadAssets(int npc)
    {
        if (mNPCAssets[npc].npcObject == null)
        {
            mNPCLoaded++;
            CheckLoadingCompleted();
            return;
        }

        GSFOID npcOid = mNPCs[npc].oid;
        // The downloaded prefab serves only as a template; each NPC in the scene is a fresh
        // instance.
        GameObject npcCopy = GameObject.Instantiate (mNPCAssets[npc].npcObject);

        Animation npcAnimation = npcCopy.GetComponentInChildren<Animation>();
        GameObject animationPlayer = npcAnimation != null ? npcAnimation.gameObject : null;
        if (animationPlayer != null)
        {
            // BasedOnRenderers stops animating while the NPC's renderers are not visible.
            animationPlayer.GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
        }

        // Sets the NPC layer on the copy and on every descendant.
        ChangeToNPCLayer(npcCopy);

        // Position and rotation come from the downloaded spawn-point object, which must be present
        // by now.
        npcCopy.transform.position = mNPCAssets[npc].location.transform.position;
        npcCopy.transform.rotation = mNPCAssets[npc].location.transform.rotation;

        npcCopy.transform.parent = mNPCParent.transform;

        if (mNPCAssets[npc].npcIntro != null)
        {
            GameObject introGO = GameObject.Instantiate(mNPCAssets[npc].npcIntro);
            introGO.transform.position = npcCopy.transform.position;
            // The intro instance is placed at the NPC and parented to it, so it moves with the
            // NPC.
            introGO.transform.parent = npcCopy.transform;
        }

        // A VisibleNotify component goes on the first skinned mesh found, if there is one.
        SkinnedMeshRenderer sms = npcCopy.GetComponentInChildren<SkinnedMeshRenderer>();
        if (sms != null)
        {
            sms.gameObject.AddComponent<VisibleNotify>();
        }

        // Controller lookup order: the copy's root, then a capsule collider child whose name lacks
        // IGNORE, then a box collider child, then a new controller on the root.
        mNPCAssets[npc].script = npcCopy.GetComponent<NPCController>();
        if (mNPCAssets[npc].script == null)
        {
            CapsuleCollider c = npcCopy.GetComponentInChildren<CapsuleCollider>();
            BoxCollider b = npcCopy.GetComponentInChildren<BoxCollider>();
            if (c != null && !c.name.Contains("IGNORE"))
            {
                mNPCAssets[npc].script = c.gameObject.AddComponent<NPCController>(); //grab the capsule collider need for the raycast generation
            }
            else if (b != null)
            {
                mNPCAssets[npc].script = b.gameObject.AddComponent<NPCController>();
            }
            else
            {
                mNPCAssets[npc].script = npcCopy.AddComponent<NPCController>();  //just make sure the NPC gets controller script.
            }
        }

        // Every gathered value is copied onto the controller here, before OnInit runs below.
        mNPCAssets[npc].script.portrait = mNPCAssets[npc].portrait;
        mNPCAssets[npc].script.storeUISkinAsset = mNPCAssets[npc].uiSkin;
        mNPCAssets[npc].script.storeUISkinTextAsset = mNPCAssets[npc].uiSkinText;
        mNPCAssets[npc].script.welcomeCaption = mNPCAssets[npc].welcomeCaption;
        mNPCAssets[npc].script.goodByeCaption = mNPCAssets[npc].goodbyeCaption;
        mNPCAssets[npc].script.buyCaption = mNPCAssets[npc].buyCaption;
        mNPCAssets[npc].script.noMoneySelectedItem = mNPCAssets[npc].noMoneySelectedItem;
        mNPCAssets[npc].script.lockedSelectedItem = mNPCAssets[npc].lockedSelectedItem;
        mNPCAssets[npc].script.goodSelectedItem = mNPCAssets[npc].goodSelectedItem;
        mNPCAssets[npc].script.spawnAssets = mNPCAssets[npc].spawnAssets;
        mNPCAssets[npc].script.origInitialLocation = mNPCAssets[npc].location;
        mNPCAssets[npc].script.initialLocation = mNPCAssets[npc].location;
        mNPCAssets[npc].script.npcName = mNPCAssets[npc].npcName;
        mNPCAssets[npc].script.npcEntityName = mNPCAssets[npc].npcEntityName;
        mNPCAssets[npc].script.screenOffset = mNPCAssets[npc].screenOffset;
        mNPCAssets[npc].script.npcURL = mNPCAssets[npc].npcURL;
        mNPCAssets[npc].script.currentNpc = mNPCs[npc].oid;
        mNPCAssets[npc].script.emoteTreeNode = mNPCAssets[npc].animation;
        mNPCAssets[npc].script.relationshipTreeNode = mNPCAssets[npc].relationships;
        mNPCAssets[npc].script.mNPCSize = mNPCAssets[npc].NPCSize;
        mNPCAssets[npc].script.facePlayer = mNPCAssets[npc].facePlayer;
        mNPCAssets[npc].script.allowTasks = mNPCAssets[npc].allowTasks;
        mNPCAssets[npc].script.skillName = mNPCAssets[npc].skillName;

        // An existing relationship entry keeps its data and only receives the new controller. A
        // new entry takes its max from defaultLevel when that is set.
        if( NPCManager.Instance.listRelationships.ContainsKey(npcOid) )
        {
            NPCManager.Instance.listRelationships[mNPCs[npc].oid].script = mNPCAssets[npc].script;

        }
        else
        {
            NPCManager.NPCRelationship textNode = new NPCManager.NPCRelationship();
            textNode.script = mNPCAssets[npc].script;

            if (NPCManager.Instance.defaultLevel != null)
            {
                textNode.max = NPCManager.Instance.defaultLevel.max;
            }

            NPCManager.Instance.listRelationships.Add(npcOid, textNode);
        }

        if (npc < mNPCs.Count)
        {
            mNPCAssets[npc].script.OnInit();

            //set up the basic wandering script.
            var scriptController = npcCopy.GetComponent<NPCScriptController>();
            // A prefab that already has an NPCScriptController keeps it unchanged; only a newly
            // added one is given this controller as its default and activated.
            if (scriptController == null)
            {
                scriptController = npcCopy.AddComponent<NPCScriptController>();

                scriptController.defaultScript = mNPCAssets[npc].script;
                scriptController.ActivateScript(mNPCAssets[npc].script);
            }

            // An existing TriggerNPCTask is reused rather than a second one added.
            if (mNPCAssets[npc].partnerName != string.Empty)
            {
                TriggerNPCTask task = npcCopy.GetComponent<TriggerNPCTask>();
                if (task == null)
                {
                    task = npcCopy.AddComponent<TriggerNPCTask>();
                }

                task.otherNPCName = mNPCAssets[npc].partnerName;
            }

            // The NPC is counted only after setup, so EventName is never sent while an NPC is
            // half-configured.
            mNPCLoaded++;


            Debugger.LogComment("NPC Loaded " + npc + " " + npcCopy.name + " " + mNPCs[npc].oid + " " + mNPCAssets[npc].npcObject.name );

            CheckLoadingCompleted();
        }
    }

    /// <summary>
    /// Returns true only when all four keys exist, although their lists may still be empty.
    /// </summary>
    private bool NPCHasProperAssets(Dictionary<string, List<GSFAsset>> assets)
    {
        if (assets.ContainsKey("Prefab_Unity3D") &&
            assets.ContainsKey("Location_Unity3D") &&
            assets.ContainsKey("Text") &&
            assets.ContainsKey("Relationship_Text"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first asset whose name contains SpawnPoint_ plus this NPC's location number.
    /// Otherwise it returns the last one containing SpawnPoint_Default, and failing that the first
    /// asset. Example: location 2 with SpawnPoint_Default and SpawnPoint_2 returns SpawnPoint_2. It
    /// is called only with non-empty lists, since empty ones are skipped earlier.
    /// </summary>
    private GSFAsset GetSpawnAsset (GSFOID oid, List<GSFAsset> spawnAssets)
    {
        GSFAsset defaultAsset = null;
        string defaultSpawnPoint = SpawnPointDefault;
        string currentSpawnPoint = SpawnPoint + mNPCLocations[oid];

        foreach (GSFAsset asset in spawnAssets)
        {
            if (asset.resName.Contains(currentSpawnPoint))
            {
                return asset;
            }

            if (asset.resName.Contains(defaultSpawnPoint))
            {
                defaultAsset = asset;
            }
        }

        if(defaultAsset == null)
        {
            defaultAsset = spawnAssets[0];
        }

        return defaultAsset;
    }

    /// <summary>
    /// Once every NPC is settled, EventName listeners are notified and this downloader's GameObject
    /// is destroyed. mNPCParent is dropped here, while the parent object and its NPCs stay in the
    /// scene.
    /// </summary>
    private void CheckLoadingCompleted()
    {
        if (mNPCLoaded == mNPCs.Count)
        {
            Debugger.LogComment("NPC Loading completed " + Time.time, Color.blue);

            NotificationService<QueueableObject>.Notify(EventName, null);
            //free the memory!
            GameObject.DestroyObject(gameObject);
            mNPCParent = null;
        }
    }

    /// <summary>
    /// Recurses through the whole hierarchy, so nested children are covered too.
    /// </summary>
    void ChangeToNPCLayer(GameObject go)
    {
        go.layer = RaycastLayer.NPC;
        foreach (Transform t in go.transform)
        {
            ChangeToNPCLayer(t.gameObject);
        }
    }
}
