/*
 * Draws floating name labels for an entity in screen space. Start splits NPCname on " & " into at
 * most three parts and creates one bitmap-font label for each child carrying NPCCameraMount, or a
 * single label when there is none; index i lines up mBitFont, NPCNames and mInvisible.
 * CalculateOffset fixes a world offset once, from a NameTag child or from the top of the
 * colliders. Calculate then projects each mount position plus that offset to the screen, tests
 * range, facing and occlusion, and places, fades in or hides the label. Skin, font asset and
 * parent widget are static, shared by every instance until CleanUp clears them.
 */
using System.Collections.Generic;
using UnityEngine;



public class NPCName : EntityAttachedWidget
{
	/// <summary>
	/// Shared by all instances: while false, Update hides every label and Calculate will not show
	/// or fade one in.
	/// </summary>
	public static bool ShowAll = true;
	/// <summary>
	/// Parent override for new labels; when null, entityNames falls back to the UIManager root, or
	/// null if there is no UIManager.
	/// </summary>
	private static UIWidget mEntityNames;
	public bool DisplayUnder;
	public bool visible = true;

	/// <summary>
	/// One label per camera mount, or one in total; the same index selects the name in NPCNames and
	/// the flag in mInvisible.
	/// </summary>
	protected List<UIBitmapFont> mBitFont = new List<UIBitmapFont>();
	private bool TestOcclusion = true;
	public string NPCname = string.Empty;
	private GameObject mNamePosition;
	private static UISkin mSkin;
	/// <summary>
	/// Set by SetName so that the next GetContentSize measures label 0 again instead of returning
	/// mSavedSize.
	/// </summary>
	private bool mTextChanged = true;
	private static TextAsset mTextAsset;
	private Vector2 mSavedSize = Vector2.zero;

	/// <summary>
	/// Height of the highest collider top above the pivot. CalculateOffset does its work only while
	/// this is 0, so a non-zero value freezes the offset. The NameTag branch never sets it, so that
	/// branch runs again on every call.
	/// </summary>
	private float maxY = 0.0f;

	/// <summary>
	/// Last screen point used, shared by all labels of this entity; smaller moves snap back to it
	/// in Calculate.
	/// </summary>
	private Vector2 mLastPos = Vector2.zero;

	//list of invisible switches for each name
	private List<bool> mInvisible = new List<bool>();
	private string mCameraPointName = "CameraFocusPoint";

	//to store splitted names of the off-sets
	private List<string> NPCNames = new List<string>();

	/// <summary>
	/// Children whose name contains mCameraPointName or that carry NPCCameraMount;
	/// GetComponentsInChildren also returns this object's own transform.
	/// </summary>
	private List<Transform> mMounts = new List<Transform>();



	private int delayCalculate = 0;

	/// <summary>
	/// Half the width of a name, computed once and never reset; it moves the label left while a
	/// radial menu is open on the active avatar.
	/// </summary>
	private float mXShift = 0f;

	/// <summary>
	/// Loads and registers the font mapping only on the first call. Later calls return the cached
	/// asset whatever fontFile they pass.
	/// </summary>
	private static TextAsset GetTextAsset(string fontFile)
	{
		if (mTextAsset == null)
		{
			mTextAsset = (TextAsset)DownloadManager.LoadFromResources(fontFile, typeof(TextAsset));
			FontMappingLoader.GetInstance().Load(mTextAsset, fontFile);
		}
		return mTextAsset;
	}

	/// <summary>
	/// Requested once and cached in mSkin; SkinDownloaded is the callback given to the UI manager.
	/// </summary>
	private static UISkin GetSkin()
	{
		if (mSkin == null)
		{
			mSkin = UIManager.Instance.GetSkin("UI/Skins/BitmapFontTitlingYellow20_Texture.txt", true, SkinDownloaded);
		}
		return mSkin;
	}

	public static UIWidget entityNames
	{
		get
		{
			if (mEntityNames != null)
			{
				return mEntityNames;
			}
			
			if (UIManager.Instance != null)
			{
				return UIManager.Instance.root;
			}
			else return null;
		}
		set
		{
			mEntityNames = value;
		}
	}

	/// <summary>
	/// Builds the labels. It needs the parent widget to exist; when it is missing, no label is
	/// made, and Update and Calculate then return early because mBitFont is empty.
	/// </summary>
	public void Start()
	{
		alignBottom = true;
		screenOffset = 0;
		string originalName = this.gameObject.name + " widget";
		int i = 0;
		UIWidget rootWidget = entityNames;
		//If the root is not here yet, there is nothing to do..
		if (rootWidget == null) { return; }
		Transform[] mCamMounts = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform mCamMount in mCamMounts)
		{
			if (mCamMount.gameObject.name.Contains(mCameraPointName) || (bool)mCamMount.gameObject.gameObject.GetComponent<NPCCameraMount>())
			{
				mMounts.Add(mCamMount);
			}
		}

        // The count of 3 caps the result. "Ann & Bob" gives ["Ann","Bob"]. "A & B & C & D" gives
        // ["A","B","C & D"].
        string[] names = NPCname.Split(new string[] { " & " }, 3, System.StringSplitOptions.RemoveEmptyEntries);
		
		// FindChild only searches direct children. The loop below also takes any descendant named
		// NameTag, and the last one in hierarchy order wins.
		Transform tmpMount = this.gameObject.transform.FindChild("NameTag");
		if (tmpMount != null)
		{
			mNamePosition = tmpMount.gameObject;
		}
		int tmpCounter = 0;
		foreach (Transform mCamMount in mCamMounts)
		{
			if(mCamMount.name == "NameTag")
			{
				mNamePosition = mCamMount.gameObject;
			}
			NPCCameraMount camMount = mCamMount.gameObject.GetComponent<NPCCameraMount>();
			if(camMount != null)
			{
				// A mount named "none", in any letter case, always gets an empty label.
				if(camMount.NPCMountName.ToLower().Equals("none")){
					NPCNames.Add(string.Empty);
				}
				else
				{
					foreach(string name in names)
					{
						// Matching ignores letter case, but the part is stored in its own case.
						if(name.ToLower().Equals(camMount.NPCMountName.ToLower()) && !camMount.NPCMountName.ToLower().Equals("none"))
						{
							NPCNames.Add(name);
									
						}
					}
					// When no part matched this mount, an empty entry keeps NPCNames in step with
					// the label index.
					if(NPCNames.Count <= tmpCounter)
					{
						NPCNames.Add(string.Empty);
					}
				}
				while (rootWidget.FindWidget(originalName) != null)
				{
					i++;
					originalName += i;
				}
				// The inherited widget field is reassigned for every mount, so it ends up holding
				// the last layout widget made.
				widget = rootWidget.AddWidget<UIWidget>(this.gameObject.name + tmpCounter + " name widget");
				widget.layer = 0;
				widget.visible = true;
				widget.eventHandling = 0;
				//This is the layout UIWidget
				
				
				
				mBitFont.Add(widget.AddWidget<UIBitmapFont>(this.gameObject.name + tmpCounter + " Flag"));
				mBitFont[tmpCounter].eventHandling = 0;
				mBitFont[tmpCounter].mFontFile = "UI/Skins/TitlingYellow20_mapping";
				NPCName.GetTextAsset(mBitFont[tmpCounter].mFontFile);
				mBitFont[tmpCounter].skin = NPCName.GetSkin();
				mBitFont[tmpCounter].layer = 10;
				// The label starts hidden with mInvisible true, so the first Calculate that finds
				// it on screen fades it in.
				mBitFont[tmpCounter].visible = false;
				SetName(NPCNames[tmpCounter],tmpCounter);
				// Starting rect only; Calculate resizes the region to the measured name every time
				// it places the label.
				mBitFont[tmpCounter].SetRelativeRect(0, 0, 400, 22);
				mBitFont[tmpCounter].SetDirty();
				mInvisible.Add(true);
				tmpCounter++;
			}
		}
		// No camera mounts were found, so one label is made from the first split name; an empty
		// NPCname gives an empty label.
		if(tmpCounter == 0)
		{
			NPCNames.Add(names.Length > 0 ? names[0] : string.Empty);
			//if name widget is already created
			
			while(rootWidget.FindWidget(originalName) != null)
			{
				i++;
				originalName += i;
			}
			widget = rootWidget.AddWidget<UIWidget>(this.gameObject.name + tmpCounter + " name widget");
			widget.layer = 0;
			widget.visible = true;
			widget.eventHandling = 0;
			//This is the layout UIWidget
			
			
			
			mBitFont.Add(widget.AddWidget<UIBitmapFont>(this.gameObject.name + tmpCounter + " Flag"));
			mBitFont[tmpCounter].eventHandling = 0;
			mBitFont[tmpCounter].mFontFile = "UI/Skins/TitlingYellow20_mapping";
			NPCName.GetTextAsset(mBitFont[tmpCounter].mFontFile);
			mBitFont[tmpCounter].skin = NPCName.GetSkin();
			mBitFont[tmpCounter].layer = 10;
			mBitFont[tmpCounter].visible = false;
			SetName(NPCNames[tmpCounter],tmpCounter);
			mBitFont[tmpCounter].SetRelativeRect(0, 0, 400, 22);
			mBitFont[tmpCounter].SetDirty();
			mInvisible.Add(true);
			
		}
	}



	/// <summary>
	/// Empty callback; GetSkin uses the skin it gets back from the manager.
	/// </summary>
	public static void SkinDownloaded(UISkin skin)
	{

	}

	public void DelayedCalculateOffset()
	{
		delayCalculate = 2;
	}

	/// <summary>
	/// With a NameTag, the offset is that tag's world position minus this pivot. Otherwise it takes
	/// the highest collider on this object, dividing box heights by 1.3, subtracts half the height
	/// of any child capsule not named IGNORE, then scales by 1.2. Example: box top 2.6 above the
	/// pivot gives 2.0, and with a 2-unit capsule 1.0, then an offset of 1.2. Without a capsule it
	/// gives 2.4.
	/// </summary>
	public void CalculateOffset()
	{
		if (this.maxY == 0)
		{

			Vector3 tempOffset = Vector3.zero;
			if (this.mNamePosition == null)
			{
				Collider[] tempCollider = this.gameObject.GetComponents<Collider>();

				// GetComponents only returns colliders on this object itself, so col.gameObject is
				// always this.gameObject in both checks below.
				foreach (Collider col in tempCollider)
				{
					if (col.gameObject.name.Contains("IGNORE"))
					{
						continue;
					}
					if (col.gameObject.active == false)
					{
						continue;
					}
					Vector3 tempMax = col.bounds.max - this.gameObject.transform.position;
					if (col is BoxCollider)
					{
						tempMax.y /= 1.3f;
					}
					if (tempMax.y > this.maxY)
					{
						this.maxY = tempMax.y;
					}
				}
				tempOffset.y = this.maxY;
				// Removes half the capsule height when the object has a CapsuleCollider child.
				CapsuleCollider capsule = this.transform.GetComponentInChildren<CapsuleCollider>();
				if (capsule != null && capsule.name.Contains("IGNORE") == false)
				{
					tempOffset.y -= (capsule.height / 2);
				}
				tempOffset.y = tempOffset.y * 1.2f;

				// Below the entity, the label hangs from its top edge, so screenOffset and the
				// bottom alignment are switched off.
				if (DisplayUnder)
				{
					tempOffset.y = -tempOffset.y;

					this.screenOffset = 0;
					this.alignBottom = false;
					this.alignTop = true;
				}


				this.offset = tempOffset;
			}
			else
			{
				tempOffset = mNamePosition.transform.position - this.transform.position;
				this.offset = tempOffset;
			}
		}
	}

	/// <summary>
	/// Only hides labels. It leaves mInvisible false, so once ShowAll and visible are both true
	/// again, Calculate shows the label directly without a fade.
	/// </summary>
	private void Update()
	{
		if (mBitFont.Count == 0)
		{
			return;
		}
		else
		{
			foreach (UIBitmapFont font in mBitFont)
			{
				if (!ShowAll || !visible)
				{
					if (font.visible == true)
					{
						if (font.GetScript<USFadeIn>() != null)
						{
							font.RemoveScript<USFadeIn>();
						}
						font.visible = false;
					}
				}
			}
		}
	}


	/// <summary>
	/// Hides every label and empties mBitFont, which makes Update and Calculate return early from
	/// then on.
	/// </summary>
	private void Destroy()
	{
		foreach (UIBitmapFont font in mBitFont)
		{
			if (font.visible == true)
			{
				if (font.GetScript<USFadeIn>() != null)
				{
					font.RemoveScript<USFadeIn>();
				}

				font.visible = false;
			}

		}
		mBitFont.Clear();
	}

	/// <summary>
	/// Strips labels from every NPCName in the scene and resets the statics, so the next Start
	/// fetches the parent, skin and font asset again.
	/// </summary>
	public static void CleanUp()
	{
		NPCName[] npcNames = GameObject.FindObjectsOfType(typeof(NPCName)) as NPCName[];
		if (npcNames != null)
		{
			foreach (NPCName npcname in npcNames)
			{
				npcname.Destroy();
			}
		}
		mEntityNames = null;
		mSkin = null;
		mTextAsset = null;
	}

	//OnDestroy is called when the gameobject (props) are deleted.
	void OnDestroy()
	{
		Destroy();
	}


	/// <summary>
	/// i must be an existing label index. Layout width is measured from NPCNames[i] in GetNameSize,
	/// not from the text set here.
	/// </summary>
	public void SetName(string name, int i)
	{

		mTextChanged = true;
		mBitFont[i].text = name;
		mBitFont[i].SetChars(name);
	}

	/// <summary>
	/// Sets the flag on all labels at once, bypassing mInvisible and the fade scripts.
	/// </summary>
	public void SetVisibility(bool visible)
	{
		foreach (UIBitmapFont font in mBitFont)
		{
			font.visible = visible;
		}
	}

	/// <summary>
	/// Does nothing while a loading screen is active. Each mount's position plus the offset feeds
	/// the indexed Calculate. With no mount, the object's own position uses index 0.
	/// </summary>
	protected override void Calculate()
	{
		if (AWLoadingScreen.isActive)
		{
			return;
		}
		Vector3 tempPos;
		tempPos = this.gameObject.transform.position;
		int tempCount = 0;
		foreach (Transform mCamMount in mMounts)
		{
			// Same test as the label loop in Start, so the index here matches the order in which
			// labels were created.
			if ((bool)mCamMount.gameObject.GetComponent<NPCCameraMount>())
			{
				tempPos = mCamMount.position;
				tempPos += this.offset;
				Calculate(tempPos, tempCount);
				tempCount++;
			}
		}
		if (tempCount == 0)
		{
			tempPos += this.offset;
			Calculate(tempPos, tempCount);
		}

	}


	/// <summary>
	/// A label is placed only when the camera exists, the point lies in front of it, it is closer
	/// than visibleRadius beyond the near plane, no ray on the camera collision mask hits, and it
	/// lands strictly inside the screen. Every other case falls through to the fade-out or hide
	/// code at the end.
	/// </summary>
	protected void Calculate(Vector3 worldPosition, int i)
	{

		if (CameraManager.Instance.activeCamera == null)
		{
			return;
		}
		if (mBitFont.Count == 0)
		{
			return;
		}




		float minDist = CameraManager.Instance.activeCamera.nearClipPlane;
		Vector3 camRay = worldPosition - CameraManager.Instance.activeCamera.transform.position;
		Vector3 camFar = CameraManager.Instance.activeCamera.transform.rotation * Vector3.forward;
		bool occluded = false;


		if ((camRay.magnitude - minDist) < this.visibleRadius && Vector3.Dot(camRay, camFar) > 0)
		{
			if (TestOcclusion)
			{
				// The ray is capped at the shorter of visibleRadius and the point's distance, so
				// objects behind the label do not count.
				occluded = Physics.Raycast(CameraManager.Instance.activeCamera.transform.position, camRay, Mathf.Min(this.visibleRadius, camRay.magnitude), (int)RaycastLayer.cameraCollisionMask);
			}

			if (!occluded)
			{
				Vector2 tempScreenPoint = CameraManager.Instance.activeCamera.WorldToScreenPoint(worldPosition);
				//Screen space has its origin at the bottom left corner
				tempScreenPoint.y = Screen.height - screenOffset - tempScreenPoint.y;

				tempScreenPoint.x = Mathf.Floor(tempScreenPoint.x);
				tempScreenPoint.y = Mathf.Floor(tempScreenPoint.y);
				//Prevent the text from snappping to a new place of the screen.
				if ((tempScreenPoint - mLastPos).magnitude < 2)
				{
					tempScreenPoint = mLastPos;
				}
				else
				{
					mLastPos = tempScreenPoint;
				}

				if (tempScreenPoint.x > 0 && tempScreenPoint.x < Screen.width && tempScreenPoint.y > 0 && tempScreenPoint.y < Screen.height)
				{
					// Label 0 uses the cached size from GetContentSize; other labels are measured
					// on every call.
					Vector2 namePos = i == 0 ? GetContentSize() : GetNameSize(i);
					//If the size of the name is 0, a label is probably not displayed.
					if (namePos.x == 0 && namePos.y == 0)
					{
						return;
					}
					// Centers the label on the point. After the y flip, screen y grows downward.
					// Example: a 16-pixel-high label at y 300 gets yPos 276 when alignBottom is
					// set, or 324 when alignTop is set.
					float xPos = tempScreenPoint.x - (namePos.x * 0.5f);
					float yPos = tempScreenPoint.y - (namePos.y * 0.5f);
					if (alignBottom)
					{
						yPos = tempScreenPoint.y - (namePos.y * 1.5f);
					}
					else if (alignTop)
					{
						yPos = tempScreenPoint.y + (namePos.y * 1.5f);
					}

					// Moves the label left only for the active avatar while a visible radial menu
					// is open.
					if (gameObject == AvatarManager.Instance.activeAvatarObject && RadialMenuManager.Instance != null && RadialMenuManager.Instance.activeMenu != null && RadialMenuManager.Instance.activeMenu.owner.visible)
					{
						if (mXShift == 0)
						{
							UIBitmapFont.WordRect rect = new UIBitmapFont.WordRect(NPCNames[i], mBitFont[i].mFontFile);
							Vector2 s = rect.GetWordRect();
							mXShift = (s.x / 2);

						}
						xPos -= mXShift;
					}

					xPos = Mathf.Floor(xPos);
					yPos = Mathf.Floor(yPos);

					
					if (mBitFont[i] != null)
					{
						// Position is divided by the UI resolution scale; width and height are
						// not.
						mBitFont[i].region.SetRect(xPos / UIManager.Instance.resolutionScale, yPos / UIManager.Instance.resolutionScale, namePos.x, namePos.y);
						
						// On the first placement after being hidden, the label starts almost
						// transparent and a one-second fade-in runs. If a label was later hidden
						// without mInvisible being set back, the next branch shows it at once.
						if (mBitFont[i].GetScript<USFadeIn>() == null && mInvisible[i] == true && NPCName.ShowAll && visible)
						{
                            
							mBitFont[i].alpha = 0.001f;

							mBitFont[i].AddScript<USFadeIn>().duration = 1.0f;
							mInvisible[i] = false;
						}
						else if (!mBitFont[i].visible && !mInvisible[i] && NPCName.ShowAll && visible)
						{
							mBitFont[i].visible = true;
							mInvisible[i] = false;
						}

					}


					return;
				}

			}
		}
		// Reached when the label was not placed. Only passing beyond visibleRadius gets a
		// one-second fade-out. Occlusion, leaving the screen, being behind the camera, or ShowAll
		// or visible being false hide it at once. A label with mInvisible already true is left
		// alone.
		if (mBitFont[i].GetScript<USFadeOut>() == null && mInvisible[i] == false && NPCName.ShowAll && visible && (camRay.magnitude - minDist) >= this.visibleRadius)
		{
			mBitFont[i].AddScript<USFadeOut>().duration = 1.0f;
			mInvisible[i] = true;
		}
		else if (mInvisible[i] == false)
		{
			if (mBitFont[i].GetScript<USFadeIn>() != null)
			{
				mBitFont[i].RemoveScript<USFadeIn>();
			}
			mBitFont[i].visible = false;
			mInvisible[i] = true;
		}
	}


	protected override Vector2 GetContentSize()
	{
		if (mTextChanged)
		{
			// Size always comes from the first label and is cached until SetName runs.
			Vector2 size = GetNameSize(0);

			mTextChanged = false;
			mSavedSize = size;
			return size;
		}
		else
		{
			return mSavedSize;
		}
	}

	/// <summary>
	/// Measures NPCNames[i] with the label's font. A zero height becomes 15, and both sides round
	/// up by at least one pixel. Example: 83.4 by 0 becomes 84 by 16.
	/// </summary>
	private Vector2 GetNameSize(int i)
	{
		UIBitmapFont.WordRect rect = new UIBitmapFont.WordRect(NPCNames[i], mBitFont[i].mFontFile);

		Vector2 s = rect.GetWordRect();
		Vector2 size = new Vector2(s.x, s.y);
		if (size.y == 0)
		{
			size.y = 15;
		}
		size.x = Mathf.Floor(size.x + 1);
		size.y = Mathf.Floor(size.y + 1);
		return size;
	}
}
