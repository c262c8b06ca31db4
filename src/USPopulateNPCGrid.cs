/*
 * Fills a UI grid with one row per NPC the player knows, using a chain of asynchronous server
 * requests and asset loads. PopulateGrid asks for relationships, whose response asks for the RP
 * tracker rule, whose handler asks for the player's NPCs. NPCsWithQuestsResponse then sorts NPCs
 * into unlocked ones that need a details load and locked ones. Each details callback reports to
 * CheckForCompletion, which builds the final ordered list once all have reported. OnUpdate then
 * adds one row per 50 ms, waiting on uiUpdateComplete until that row's name and portrait loads
 * finish, and finally notifies GridPopulated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class USPopulateNPCGrid : USPopulateDynamicGrid
{
	public static string iconTextureName = "UI/Skins/NPC_Members_Only.png";
	public static GSFOID uiRPTracker = new GSFOID (311029849269838659L);
	/// <summary>
	/// Final display order: unlocked, non-hidden ratings sorted by name, then the locked ratings
	/// appended. OnUpdate reads it with the one-based mRatingIndex.
	/// </summary>
	private List<USPopulateNPCGrid.NpcRating> mNpcRatings = new List<USPopulateNPCGrid.NpcRating>();
	private const float cTimeDelay = 0.050f;
	/// <summary>
	/// 0 means idle, 1..Count names the next row to build, and Count+1 makes OnUpdate send
	/// GridPopulated and reset it to 0.
	/// </summary>
	private int mRatingIndex;
	private float mStartTime;
	/// <summary>
	/// Lets only one row's asynchronous name and portrait loading run at a time. OnUpdate clears it
	/// when a row starts, and the load callbacks set it again.
	/// </summary>
	private bool uiUpdateComplete = true;
	private List<string> mNPCPortraitAssetBundles = new List<string>();
	private List<Texture2D> greyTextureList = new List<Texture2D>();
	private UIFace mOrangeFace;
	private bool rpTrackerUnlocked = false;
	private Texture2D mMembersOnlyTexture;
	/// <summary>
	/// Parallel to mNPCRatingsAssets: entry i there holds the Localized_Data assets loaded for
	/// entry i here.
	/// </summary>
	private List<USPopulateNPCGrid.NpcRating> mNpcRatingsToProcess = new List<NpcRating>();
	private List<List<GSFAsset>> mNPCRatingsAssets = new List<List<GSFAsset>>();
	/// <summary>
	/// Counts details-load callbacks. CheckForCompletion finalises the list when this equals
	/// mNpcRatingsToProcess.Count.
	/// </summary>
	private int mProcessedNPCCount = 0;
	private List<USPopulateNPCGrid.NpcRating> npcRatingsLocked = new List<NpcRating>();

	protected override void OnFinishedLoading (object param)
	{
		RepopulateGrid ();
	}

	/// <summary>
	/// Unloads every portrait bundle recorded by AddTextureAssetBundle and destroys the greyscale
	/// copies made by MakeGreyscale, then has Unity unload unused assets and runs a garbage
	/// collection.
	/// </summary>
	public override void OnDestroy ()
	{
		foreach (string assetBundle in this.mNPCPortraitAssetBundles)
		{	
			DownloadManager.Instance.ConditionalUnload(assetBundle);
		}
		this.mNPCPortraitAssetBundles.Clear();
		foreach (Texture2D texture in this.greyTextureList)
		{	
			GameObject.Destroy(texture);
		}
		this.greyTextureList.Clear();
		Resources.UnloadUnusedAssets ();	
		GC.Collect();
	}
	protected override void PopulateGrid ()
	{
		// The listener is registered before the request is sent, so a response raised during the
		// call still reaches it. NPCRelationshipsResponse removes it again.
		NotificationService<List<GSFNpcRelationship>>.AddListener ("NPCRelationshipsEvent", NPCRelationshipsResponse);
		NPCManager.Instance.GetNPCRelationships(null);
		if (GameSettings.isFreePlayMode)
		{
			// The members-only icon is needed only in free-play mode, where GetNpcData may place
			// it on tier-locked rows.
			DownloadManager.LoadAsset(iconTextureName, OnTierLockTextureLoaded, typeof(Texture2D));		
		}
	}

	private void OnTierLockTextureLoaded(string path, object textureObj, object param)
	{
		if (textureObj == null)  return;
		mMembersOnlyTexture  = textureObj as Texture2D;
	}

	/// <summary>
	/// The event's list is not used. The relationship data is read later from
	/// NPCManager.listRelationships, and this step only moves the chain on to the RP tracker rule.
	/// </summary>
	private void NPCRelationshipsResponse (List<GSFNpcRelationship> dummy)
	{
		NotificationService<List<GSFNpcRelationship>>.RemoveListener ("NPCRelationshipsEvent", NPCRelationshipsResponse);

		//load the rp tracker state
		QuestManager.Instance.GetRuleInfo(uiRPTracker, true, null, GetRPTrackerStateHandler, null);
	}

	private void GetRPTrackerStateHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		var body = (GSFGetRuleInfoSvc.GSFResponse)response.Body;

		foreach (var kv in body.property.properties)
		{
			if (kv.Key == "Unlocked")
			{
				// A value that fails to parse leaves rpTrackerUnlocked false, so teleport buttons
				// are then drawn disabled.
				bool.TryParse(kv.Value, out rpTrackerUnlocked);
				break;
			}
		}

		NotificationService<List<GSFNPC>>.AddListener("PlayerNPCsEvent", NPCsWithQuestsResponse);
		NPCManager.Instance.GetPlayerNPCs(ClientManager.Instance.player.oid);
	}

	private void NPCsWithQuestsResponse (List<GSFNPC> dummy)
	{
		NotificationService<List<GSFNPC>>.RemoveListener ("PlayerNPCsEvent", NPCsWithQuestsResponse);

		npcRatingsLocked = new List<NpcRating>();

		//build the npc ratings list which is a list of the NPCs the player actually has an interaction with
		foreach (KeyValuePair<GSFOID, GSFNPC> kvp in NPCManager.Instance.playerNpcMap)
		{
			NPCManager.NPCRelationship relationship = null;
			NPCManager.Instance.listRelationships.TryGetValue (kvp.Key, out relationship);
			// An NPC counts as locked when it is flagged locked or has no Location_Unity3D asset.
			// GetNpcData and GetNpcNameAndIcon repeat the same test.
			bool npcLocked = kvp.Value.locked || !kvp.Value.assetMap.ContainsKey("Location_Unity3D");

			USPopulateNPCGrid.NpcRating rating = new USPopulateNPCGrid.NpcRating();
			rating.npcOid = kvp.Key;
			if(kvp.Value.assetMap.ContainsKey("Prefab_Unity3D")) 
			{
				// The first Prefab_Unity3D asset whose resource name contains NPC_ supplies the
				// name used for sorting.
				foreach (GSFAsset asset in kvp.Value.assetMap["Prefab_Unity3D"]) {
					if(asset.resName.Contains("NPC_")){
						rating.name = asset.resName;
						break;
					}
				}
			}

			if (string.IsNullOrEmpty (rating.name))
			{
				Debug.LogError ("NPC prefab is missing or its Asset Name doesn't follow naming convention. Fix it on CMS");
				rating.name = "NoNameSet";
			}
			// Unlocked NPCs with Localized_Data get a details load that decides whether they are
			// hidden, and locked NPCs go straight to the locked list. Unlocked NPCs without
			// Localized_Data fall through both branches and get no row.
			if (kvp.Value.assetMap.ContainsKey ("Localized_Data") && !npcLocked)
			{
				rating.locked = npcLocked;
				mNpcRatingsToProcess.Add(rating);
				mNPCRatingsAssets.Add (kvp.Value.assetMap ["Localized_Data"]);
			}
			else if(npcLocked)
			{
				rating.locked = npcLocked;
				npcRatingsLocked.Add(rating);
			}
		}
		mProcessedNPCCount = 0;
		if (mNpcRatingsToProcess.Count == 0)
		{
			// No details loads will call back, so merge and show the locked list now.
			mProcessedNPCCount = -1;
			CheckForCompletion();
		}
		// index walks mNPCRatingsAssets in step with mNpcRatingsToProcess. Each rating is boxed as
		// the load param, so every callback receives its own copy of the struct.
		int index = 0;
		foreach(var ratingToProcess in mNpcRatingsToProcess)
		{
			foreach (var asset in mNPCRatingsAssets[index])
			{
				DownloadManager.LoadAsset (asset, OnNpcDetailsLoaded, typeof(TreeNode), ratingToProcess, false, false, OnNpcDetailsLoadedError);
			}
			index++;
		}
	}

	/// <summary>
	/// param unboxes to a copy, so setting hidden here affects only the copy that may be added to
	/// mNpcRatings. A Hidden child that reads true keeps the NPC out of the grid.
	/// </summary>
	private void OnNpcDetailsLoaded(string path, object treeNode, object param)
	{
		USPopulateNPCGrid.NpcRating rating = (USPopulateNPCGrid.NpcRating)param;
		rating.hidden = false;
		foreach (TreeNode node in (treeNode as TreeNode).children) 
		{
			if(node.tag == "Hidden")
			{
				rating.hidden = node.AsBool();
			}
		}
		if(!rating.locked && !rating.hidden)
		{
			mNpcRatings.Add (rating);
		}
		CheckForCompletion();
	}

	
	/// <summary>
	/// A failed details load shows the NPC as not hidden. It still counts toward completion, so one
	/// failure does not hold up the grid.
	/// </summary>
	private void OnNpcDetailsLoadedError(string path, object treeNode, object param)
	{
		USPopulateNPCGrid.NpcRating rating = (USPopulateNPCGrid.NpcRating)param;
		rating.hidden = false;
		if(!rating.locked)
		{
			mNpcRatings.Add (rating);
		}
		CheckForCompletion ();
	}

	private void CheckForCompletion()
	{
		mProcessedNPCCount++;
		if(mNpcRatingsToProcess.Count == mProcessedNPCCount)
		{
			//sort visible npc ratings first
			mNpcRatings.Sort(delegate(USPopulateNPCGrid.NpcRating rating1, USPopulateNPCGrid.NpcRating rating2) 
			                 {
				return rating1.name.CompareTo(rating2.name);
			} );
			
			//then sort the locked npc ratings at the end
			npcRatingsLocked.Sort(delegate(USPopulateNPCGrid.NpcRating rating1, USPopulateNPCGrid.NpcRating rating2) 
			                      {
				// Locked names are compared only when both are non-null; otherwise the pair counts
				// as equal.
				return rating1.name != null && rating2.name != null ? rating1.name.CompareTo(rating2.name): 0;
			} );
			//then append them together
			mNpcRatings.AddRange(npcRatingsLocked);
			
			//clear out the locked list
			npcRatingsLocked = null;
			// Row building in OnUpdate starts at the first rating. Resetting mStartTime makes that
			// first row wait cTimeDelay.
			mRatingIndex = 1;
			mStartTime = Time.time;
			mGrid.SetDirty ();
		}
	}

	/// <summary>
	/// Builds at most one row per call. Example with three ratings: rows Grid Item 1 to 3 are made
	/// at least 50 ms apart, each after the previous row's loads finish; then mRatingIndex reaches
	/// 4 and GridPopulated is sent once.
	/// </summary>
	public override void OnUpdate (bool dimensionsChanged)
	{
		base.OnUpdate (dimensionsChanged);

		if (mRatingIndex >= 1 && mRatingIndex <= mNpcRatings.Count 
			&& Time.time - mStartTime > cTimeDelay && uiUpdateComplete == true)
		{
			GSFNPC npc = null;
			uiUpdateComplete = false;
			USPopulateNPCGrid.NpcRating rating = this.mNpcRatings [mRatingIndex - 1];

			// If the NPC has left playerNpcMap, the index still advances but no row is made;
			// uiUpdateComplete is set back to true so later rows continue.
			if(NPCManager.Instance.playerNpcMap.TryGetValue (rating.npcOid, out npc))
			{
				UIGridItem gridItem = mGrid.AttachGridItem<UIGridItem> ("Grid Item " + mRatingIndex);
				gridItem.SerializeFrom (mGrid.gridItemTemplate);
				gridItem.enabled = true;

				// GetNpcData sets the widgets that need no loading. GetNpcNameAndIcon starts the
				// name load, whose callbacks later set uiUpdateComplete again.
				GetNpcData (rating.npcOid, npc, gridItem);
				GetNpcNameAndIcon (rating.npcOid, npc, gridItem);
			}
			else
			{
				uiUpdateComplete = true;
			}

			mStartTime = Time.time;
			mRatingIndex++;
		}
		else if(mRatingIndex > this.mNpcRatings.Count)
		{
			NotificationService<bool>.Notify ("GridPopulated", true);
			mRatingIndex = 0;
		}
	}

	private void GetNpcData (GSFOID npcOid, GSFNPC npc, UIGridItem gridItem)
	{
		// With no stored relationship, a level-1 default is used with a range from 0 to one below
		// relationshipLevels[1].relationshipValue and 0 points, so the bar starts empty.
		NPCManager.NPCRelationship relationship = null;

		if(!NPCManager.Instance.listRelationships.TryGetValue (npcOid, out relationship))
		{
			relationship = new NPCManager.NPCRelationship();
			relationship.min = 0;
			relationship.max = USNPCStoreManager.Instance.relationshipLevels[1].relationshipValue - 1;
			relationship.points = 0;
			relationship.level = 1;
		}

		bool npcLocked = npc.locked || !npc.assetMap.ContainsKey("Location_Unity3D");

		UITextArea textArea = gridItem.FindWidget ("Level") as UITextArea;
		if(textArea != null)
		{
			if(!npcLocked)
			{
				// Mathf.Max makes the shown level at least 1.
				int level = Mathf.Max (relationship.level, 1);
				this.AdjustTextArea (textArea, level.ToString ());
				textArea.layer = mGrid.layer + 4;
			}
			else
			{
				textArea.text = string.Empty;
			}
		}

		UISubPicture orangeFace = gridItem.FindWidget ("Orange") as UISubPicture;
		UISubPicture rainbowFace = gridItem.FindWidget ("Rainbow") as UISubPicture;
		if(orangeFace != null && rainbowFace != null)
		{
			//set the orange face width to a % of the full size
			if(!npcLocked)
			{
				if(relationship.max > relationship.min)
				{
					// The first orange face seen is kept as the full-size template. Each row then
					// gets its own face named after the template and the grid item, which is
					// reused if the skin already holds it.
					if(mOrangeFace == null)
					{
						mOrangeFace = orangeFace.face;
					}
					//what % of orange to show
					float scale = (relationship.points - relationship.min)  / 
						(float)(relationship.max - relationship.min);

					string faceName = mOrangeFace.name + "-" + gridItem.name;
					UIFace face = orangeFace.skin.GetFace(faceName);
					if(face == null)
					{
						face = new UIFace();
						face.border = mOrangeFace.border;
						face.name = mOrangeFace.name + "-" + gridItem.name;
						face.position = mOrangeFace.position;
						orangeFace.skin.faces.Add(face);
					}

					face.size = new Vector2(scale * mOrangeFace.size.x, mOrangeFace.size.y);

					//need to set within a child orange sprite since the grid clones
					//child widgets. Need the shared face for this to work.
					orangeFace.SetFace (face.name, false);

					//fit the orange sprite in its parent box
					float fullWidthValue = orangeFace.region.right.mAbsolute - orangeFace.region.left.mAbsolute;
					// Moves the right edge to the left edge plus scale times the full width,
					// keeping its relative anchor.
					orangeFace.region.SetRight(orangeFace.region.right.mRelative, 
					                           orangeFace.region.left.mAbsolute + (scale * fullWidthValue));

					orangeFace.visible = true;
					rainbowFace.visible = false;
				}
				else
				{
					// When max is not above min the level range is spent, so the rainbow face
					// replaces the orange bar.
					orangeFace.visible = false;
					rainbowFace.visible = true;
				}
			}
			else
			{
				orangeFace.visible = true;
				rainbowFace.visible = false;
			}
		}

		UISubPicture npcSlotFace = gridItem.FindWidget ("NPC Slot") as UISubPicture;
		if(npcSlotFace != null)
		{
			npcSlotFace.eventHandling = (uint)UIWidget.EventHandling.All;
			// Example: points 150, min 100, max 300 shows "50/200"; when max is not above min it
			// shows MAX.
			npcSlotFace.tooltip = (relationship.max > relationship.min) ? (relationship.points - relationship.min).ToString () + "/" +
				(relationship.max - relationship.min).ToString () : "MAX";
		}

		UIButton teleportButton = gridItem.FindWidget ("GoBTN") as UIButton;
		if(teleportButton != null)
		{
			// Teleport is wired up only when the RP tracker rule reported Unlocked. Otherwise the
			// button is drawn pressed, disabled and unhighlighted.
			if(rpTrackerUnlocked)
			{
				teleportButton.eventHandling = (uint)UIWidget.EventHandling.All; 
				var teleport = teleportButton.AddScript<USNpcTeleport> ();
				teleport.targetNpc = npc;
			}
			else
			{
				teleportButton.SetState(UIButton.State.Pressed, true);
				teleportButton.SetState(UIButton.State.Enabled, false);
				teleportButton.SetState(UIButton.State.Highlighted, false);
			}
		}
		if(GameSettings.isFreePlayMode)
		{		
			// When the Tier rules require more than the current count, a clickable members-only
			// icon is placed near the teleport button's top-left, and the button is disabled with
			// its label hidden.
			LockRulesParser.Counts counts = LockRulesParser.Instance.GetPropertyCountsFromAllRules(npc.ruleProperty,false,"Tier");
			if(counts.required > counts.current)
			{
				UIPicture picture = gridItem.AddWidget<UIPicture>("MembersOnlyIcon");
				picture.relativeRect =  new Rect(teleportButton.relativeRect.xMin+5.0f,teleportButton.relativeRect.yMin-11.0f,48.0f,48.0f);
                				
				picture.visible = true;
				picture.layer = mGrid.layer + 2;
				picture.texture = mMembersOnlyTexture ;			
				picture.eventHandling = (uint)UIWidget.EventHandling.All;
				picture.AddScript<USEventListener>().onMouseClick = OnMembersOnlyClick ;
				
				UITextArea buttonText = gridItem.FindWidget ("Button Text") as UITextArea;
				if (teleportButton != null && buttonText != null) 
				{
					teleportButton.SetState (UIButton.State.Pressed, true);
					teleportButton.SetState (UIButton.State.Enabled, false);
					teleportButton.SetState (UIButton.State.Highlighted, false);
					buttonText.visible = false;
				}				
			}
		}


		// For locked NPCs, the slot, portrait frame and number frame switch to disabled faces, and
		// the orange bar is hidden again after the visibility set above.
		if(relationship == null || npcLocked)
		{
			UISubPicture npcSlotFrame = gridItem.FindWidget ("NPC Slot") as UISubPicture;
			if(npcSlotFrame != null)
			{
				npcSlotFrame.SetFace ("Icon SlotDisabled");
			}

			if(orangeFace != null)
			{
				orangeFace.visible = false;
			}
		
			UISubPicture npcPortraitFrame = gridItem.FindWidget ("Portrait Frame") as UISubPicture;
			if(npcPortraitFrame != null)
			{
				npcPortraitFrame.SetFace ("Icon RPPortraitFrameDisabled");
			}

			UISubPicture numberFrame= gridItem.FindWidget ("Number Frame") as UISubPicture;
			UISubPicture numberFrameLock= gridItem.FindWidget ("Number Frame Lock") as UISubPicture;
			if(numberFrame  != null && numberFrameLock!=null)
			{
				numberFrameLock.visible = true;
				numberFrameLock.layer = mGrid.layer + 4;
				numberFrame.layer = mGrid.layer + 3;
				numberFrame.SetFace ("Icon NumberFrameDisabled");
			}
		}
	}

	private void OnMembersOnlyClick(UIWidget widget,KeyCode key, Vector2 pos)
	{
		// Clicks are ignored while the advertising banner is already showing.
		if(BillboardAdvertizingUIManager.Instance.visible)return;
		BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.NPCRelationship,"locked_NPC");	
	}
	
	private void GetNpcNameAndIcon (GSFOID npcOid, GSFNPC npc, UIGridItem gridItem)
	{
		// Only the first asset of a non-empty Localized_Data list is loaded. If there is none,
		// uiUpdateComplete is set at once so OnUpdate can move on to the next row.
		foreach(KeyValuePair<string, List<GSFAsset>> kvp in npc.assetMap)
		{
			if (kvp.Value.Count > 0 && kvp.Key == "Localized_Data" )
			{
				GSFAsset npcAsset = kvp.Value [0];

	 			NpcData npcData;
				npcData.widget = gridItem;
				npcData.locked = npc.locked || !npc.assetMap.ContainsKey("Location_Unity3D");
				DownloadManager.LoadAsset (npcAsset, OnNpcNameLoaded, typeof(TreeNode), npcData, true);
				return;
			}
		}
		uiUpdateComplete = true;
	}

	private void OnNpcNameLoaded(string path, object treeNode, object param)
	{
		// The flag is set first and cleared again only if a portrait load starts. The row
		// therefore finishes here only when there is no NPC Icon widget, and only then is the grid
		// marked dirty here.
		uiUpdateComplete = true;
		if (treeNode != null && (treeNode as TreeNode).children != null)
		{
			foreach (TreeNode node in (treeNode as TreeNode).children) 
			{
				if (node.tag == "Name") 
				{
					var npcName = node.value.ToString ();
					NpcData npcData = (NpcData)param;
					UIGridItem gridItem = (UIGridItem)npcData.widget;
					UIPicture npcIcon = gridItem.FindWidget ("NPC Icon") as UIPicture;
					if (npcIcon != null)
					{
						// npcData is a local copy; pointing its widget at the icon tells
						// OnTextureLoaded which picture to grey out. The Skill branch unboxes
						// param afresh, so it still sees the grid item.
						npcData.widget = npcIcon;
						this.uiUpdateComplete = false;
						// The portrait file name is built from the localized Name value.
						npcIcon.LoadTexture ("UI/Skins/NPC_Portraits/NPC_" + npcName + ".png", OnTextureLoaded, npcData, OnTextureError);
						npcIcon.layer = mGrid.layer + 2;
					}

					// Fills the four shadow text areas, numbered 1 to 4, behind the name.
					for (int i = 1; i <= 4; ++i) {
						UITextArea ntaw = gridItem.FindWidget ("NPC Name Shadow " + i) as UITextArea;
						if (ntaw != null)
						{
							ntaw.text = npcName;
							ntaw.layer = mGrid.layer + 3;
						}
					}

					UITextArea nta = gridItem.FindWidget ("NPC Name") as UITextArea;
					if (nta != null)
					{
						nta.text = npcName;
						nta.layer = mGrid.layer + 3;
					}

					UIButton teleportButton = gridItem.FindWidget ("GoBTN") as UIButton;
					if(teleportButton != null)
					{
						teleportButton.tooltip = "Teleport to " + npcName;
					}
				} 
				else if (node.tag == "Skill") 
				{
					var skillName = node.value.ToString();
					NpcData npcData = (NpcData)param;
					UIGridItem gridItem = (UIGridItem)npcData.widget;
					UITextArea ntab = gridItem.FindWidget ("Skill Name") as UITextArea;
					if (ntab != null)
					{
						ntab.text = skillName;
						ntab.layer = mGrid.layer + 1;
					}
				}
			}
		}

		if(uiUpdateComplete)
		{
			mGrid.SetDirty ();
		}
	}

	private void OnTextureLoaded(object param, Texture2D texture, string path)
	{
		NpcData npcData = (NpcData)param;
		// Locked NPCs get a greyscale copy of their portrait. The path is recorded once so
		// OnDestroy can unload the bundle.
		if (npcData.locked)
		{
			MakeGreyscale ((UIPicture)npcData.widget);
		}
		
		this.AddTextureAssetBundle (path);
		mGrid.SetDirty ();
		this.uiUpdateComplete = true;
	}

	private void AddTextureAssetBundle(string path)
	{
		if (!mNPCPortraitAssetBundles.Contains (path))
		{
			mNPCPortraitAssetBundles.Add (path);
		}
	}

	private void OnTextureError(string path, object asset, object param)
	{
		this.uiUpdateComplete = true;
	}

	/// <summary>
	/// The widget's original texture is left as it is. A copy without mipmaps is greyscaled, shown
	/// instead, and kept in greyTextureList so OnDestroy can destroy it.
	/// </summary>
	private void MakeGreyscale(UIPicture widget)
	{
		if (widget.texture != null)
		{
			// Create a new texture
			Texture2D newTexture = new Texture2D(widget.texture.width, widget.texture.height, widget.texture.format, false);
			newTexture.name = "greyScaleTexture1";
			// Copy texture onto newTexture
			newTexture.SetPixels( widget.texture.GetPixels() );
			// Actually apply all SetPixels, don't recalculate mip levels
			newTexture.Apply();
			// Carry out greyscale on newTexture
			MakeGreyscale(newTexture);
			widget.texture = newTexture;
			greyTextureList.Add(newTexture);
		}
	}

	private void MakeGreyscale(Texture2D texture)
	{
		Color[] pixels = texture.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			Color pixel = pixels[i];
		    // As the amount of red, green and blue in the picture decreases,
		    // so does its brightness. By taking a weighted sum of red, green and blue
		    // we end up with a colour greyscale representation.
		    float avg = 0.299f * pixel.r + 0.587f * pixel.g + 0.114f * pixel.b;
		    Color greyScale = new Color(avg, avg, avg, pixel.a);
		    pixels[i] = greyScale;
		}
		texture.SetPixels(pixels);
		texture.Apply();
	}

	/// <summary>
	/// Shrinks the region equally on both sides toward the text width, leaving 4 extra pixels of
	/// padding on each side. Example: region 60 wide, text 20 wide gives (60-20)/2-4 = 16, leaving
	/// 28 wide. An offset of 0 or less leaves the region as it is.
	/// </summary>
	private void AdjustTextArea(UITextArea textArea, string text)
	{
		int width = textArea.font.GetSize(text, 0, text.Length);
		int rectWidth = (int)(textArea.region.right.mAbsolute - textArea.region.left.mAbsolute);
		int textOffset = (rectWidth - width) / 2 - 4;
		if(textOffset > 0)
		{
			textArea.region.SetLeft(textArea.region.left.mRelative, textArea.region.left.mAbsolute + textOffset);
			textArea.region.SetRight(textArea.region.right.mRelative, textArea.region.right.mAbsolute - textOffset);
		}
		textArea.text = text;
		
	}

	/// <summary>
	/// Depth-first search: this node's properties first, then each child group and child in order.
	/// Returns the first value found, or null.
	/// </summary>
	private string FindRule(GSFRuleProperty ruleProperty, string ruleName)
	{
		string ruleValue = null;
		if(ruleProperty.properties != null && ruleProperty.properties.TryGetValue (ruleName, out ruleValue))
		{
			return ruleValue;
		}

		if(ruleProperty.childrenGroup != null)
		{
			foreach(var kvp in ruleProperty.childrenGroup)
			{
				foreach(var childRuleProp in kvp.Value)
				{
					ruleValue = FindRule (childRuleProp, ruleName);
					if(ruleValue != null)
					{
						return ruleValue;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A value type, so each copy passed through a load param is independent of the list entries.
	/// </summary>
	public struct NpcRating
	{
		public GSFOID npcOid;
		public string name;
		public bool hidden;
		public bool locked;
	}	

	/// <summary>
	/// Carries the target widget and the locked flag through the name and texture loads.
	/// </summary>
	private struct NpcData
	{
		public UIWidget widget;
		public bool locked;
	}

	public override void OnSerializeFrom (TreeNode node)
	{
		base.OnSerializeFrom (node);
	}

}
