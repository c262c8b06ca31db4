/*
 * Builds and refreshes the world-shop display from server data: it centres category and
 * subcategory entries in fixed pools of slot objects, creates one card per product on a carousel,
 * and fills a single reusable sell card. Scene objects and result lists live on
 * USWorldShopManager.Instance; this class writes into them and keeps the card currently being
 * filled in its own fields. FillItemInfo drives the item path: it clears old cards, then for each
 * product instantiates a card, fills text, textures, lock state and buy buttons, and attaches a
 * spline runner. RefreshItemInfo later re-runs only the price and button pass for every card. The
 * order matters because the per-card helpers read the mItemCard and mItemCardChild fields set just
 * before them.
 */
using UnityEngine;
using System.Collections.Generic;

public class USWorldShopDataConectionManager
{
	/// <summary>
	/// Set by Init and cleared by CleanUp; no method in this class reads it.
	/// </summary>
	private bool 
		mLoaded;
	/// <summary>
	/// Scratch values shared by FillCategortInfo and FillSubCategoryInfo, recomputed at the start
	/// of each call, so they only mean something during one fill.
	/// </summary>
	private float 
	mServerCount, 
	mGameObjectCount,
	mInitialPos,
	mFinalPos;
	/// <summary>
	/// Running index into the server list while slots are filled; it advances only for slots that
	/// receive an entry.
	/// </summary>
	private int 
		mCurrentSubCategoryId,
		mCurrentCategoryId;
	/// <summary>
	/// References to parts of the card being filled, looked up by child name. Item-card fields are
	/// overwritten for each new card, so they point at the last card processed; the sell-card
	/// fields are looked up once and then reused.
	/// </summary>
	private GameObject
		mItemCard,
		mItemCardChild,
		mItemCardSmIcon,
		mItemCardSmPrice,
		mItemCardSmPriceShadow,
		mItemCardSmName,
		mItemCardSmNameShadow,
		mItemCardLgIcon,
		mItemCardLgDescription,
		mItemCardLgPriceShadow,
		mItemCardLgPrice,
		mItemCardLgNameShadow,
		mItemCardLgName,
		mItemCardSmBuyButton,
		mItemCardSmBuyEPointsButton,
		mItemCardSmBuyButtonDisabled,
		mItemCardSmBuyEPointsButtonDisabled,
		mItemCardLgBuyButton,
		mItemCardLgBuyButtonDisabled,
		mItemCardLgBuyButtonHighlight,
		mItemCardLgBuyButtonPressed,
		mItemCardLgBuyEPointsButton,
		mItemCardLgBuyEPointsButtonDisabled,
		mItemCardLgBuyEPointsButtonHighlight,
		mItemCardLgBuyEPointsButtonPressed,
		mSellCardButton,
		mSellCardButtonDisabled,
		mSellCardButtonHighlight,
		mSellCardButtonPressed,
		mItemCardLgLockIcon,
		mItemCardLgLockLevel,
		mItemCardLgLockLevelShadow,
		mItemCardSmLockIcon,
		mSellCardCloseButton,
		mSellCardCloseButtonDisabled,
		mSellCardCloseButtonHighlight,
		mSellCardCloseButtonPressed,
		mItemCardCloseButton,
		mItemCardCloseButtonDisabled,
		mItemCardCloseButtonHighlight,
		mItemCardCloseButtonPressed,
		mSellCardChild,
		mSellCardLgIcon,
		mSellCardLgDescription,
		mSellCardLgPriceShadow,
		mSellCardLgPrice,
		mSellCardLgNameShadow,
		mSellCardLgName
	;
	/// <summary>
	/// The product list from the last FillItemInfo call; card i in
	/// USWorldShopManager.Instance.itemGameObjects matches entry i here, which RefreshItemInfo
	/// relies on.
	/// </summary>
	private List<ShopProductItem>
		mItemProducts;
	private ItemDataInfo
		mDataInfo;
	private SplineRunnerController 
		mRunner;
	private Vector3 
		mSliderPosition;
	/// <summary>
	/// Vertical slider stops: the first card gets 1.18 and each next card is lower by
	/// mSliderOffSet, so the stops span 1.18 down to -1.18.
	/// </summary>
	float 
		mSliderInitialPosToCreate = 1.18f,
		mSliderOffSet;
	
	/// <summary>
	/// Price text tints: red (1,0,0) for an unlocked item the player cannot afford, white (1,1,1)
	/// otherwise; both have alpha 0.
	/// </summary>
	private readonly Color
	mColorHighlighted = new Color(1f, 0f, 0f, 0f),
	mColorNormal = new Color(1f, 1f, 1f, 0f);

	private Texture 
		mLockTierTexture;
	/// <summary>
	/// Lock textures indexed by level, filled by the load callbacks below; the XP array allows
	/// levels 0 to 50.
	/// </summary>
	private Texture[]
	mLevelRPLockTexture = new Texture[21];
	private Texture[]
	mLevelXPLockTexture = new Texture[51];

	/// <summary>
	/// Single shared instance, created when the type is first used; all callers go through it.
	/// </summary>
	public static readonly USWorldShopDataConectionManager 
		Instance = new USWorldShopDataConectionManager();

	/// <summary>
	/// Only sets mLoaded; running it a second time does nothing.
	/// </summary>
	public void Init()
	{
		if (!mLoaded) {
			mLoaded = true;
		}
	}
	
	public void CleanUp()
	{
		mLoaded = false;
	}

	
	/// <summary>
	/// Load callback for the members-only lock image used by SetMembersOnly; a texture that is not
	/// a Texture2D is stored as null.
	/// </summary>
	private void OnTierLockTextureLoaded( string pPath, object pTexture, object pParam ) {
		mLockTierTexture = pTexture as Texture2D;
	}
	
	/// <summary>
	/// pParam must be a boxed int from 0 to 20, or the cast or the array index throws.
	/// </summary>
	private void OnLevelRPLockTextureLoaded( string pPath, object pTexture, object pParam ) {
		mLevelRPLockTexture[(int)pParam] = pTexture as Texture2D;
	}
	
	/// <summary>
	/// pParam must be a boxed int from 0 to 50; SetItemTextAndTexture reads this array by the
	/// product's required level.
	/// </summary>
	private void OnLevelXPLockTextureLoaded( string pPath, object pTexture, object pParam ) {
		mLevelXPLockTexture[(int)pParam] = pTexture as Texture2D;
	}

	/// <summary>
	/// Centres the server categories in the fixed row of category slots: slots on both ends stay
	/// hidden with no data, the middle ones get a category in order, and every slot's over and
	/// under highlights are switched off.
	/// </summary>
	public void FillCategortInfo(List<ShopCategory> pCategories)
	{
		mServerCount = 0f;
		mInitialPos = 0f;
		mFinalPos = 0f;
		
		mServerCount = pCategories.Count;
		mGameObjectCount = USWorldShopManager.Instance.categoryInfoComponents.Length;
		
		// Float division. Example with 7 slots and 4 categories: (7-4)/2 = 1.5, floor gives start
		// 1, ceil gives 2, end 7-2 = 5, so slots 1 to 4 are filled. With 5 slots and 7 categories:
		// -1 gives start -1 and end 6, every slot is filled and categories 5 and 6 are not shown.
		mInitialPos = (mGameObjectCount - mServerCount) / 2;
		mFinalPos = mInitialPos;
		mInitialPos = Mathf.Floor(mInitialPos);
		mFinalPos = Mathf.Ceil(mFinalPos);
		mFinalPos = mGameObjectCount - mFinalPos;
		
		mCurrentCategoryId = 0;
		
		for(int i = 0; i < mGameObjectCount; i++)
		{
			CategoryDataInfo lCategoryInfo = USWorldShopManager.Instance.categoryInfoComponents[i];
			
			// Slots outside [mInitialPos, mFinalPos) are cleared with a null entry and id -1, so
			// stale data from an earlier fill does not remain.
			if(i < mInitialPos || i >= mFinalPos)
			{
				lCategoryInfo.gameObject.GetComponent<Renderer>().enabled = false;
				lCategoryInfo.gameObject.SetActiveRecursively(false);
				
				lCategoryInfo.SetCategoryInfo(null, -1);
			}
			else
			{
				lCategoryInfo.gameObject.GetComponent<Renderer>().enabled = true;
				lCategoryInfo.gameObject.SetActiveRecursively(true);
				
				lCategoryInfo.SetCategoryInfo(pCategories[mCurrentCategoryId], mCurrentCategoryId);
				lCategoryInfo.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", pCategories[mCurrentCategoryId].Image);
				mCurrentCategoryId++;
			}
			// Runs for hidden and shown slots alike, so no slot keeps a hover or selection
			// highlight from before the refill.
			USWorldShopManager.Instance.GetCategoryOver( lCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
			USWorldShopManager.Instance.GetCategoryUnder( lCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Same centring as FillCategortInfo, applied to the subcategory slot pool; the texture is set
	/// here before the info, the reverse of the category order.
	/// </summary>
	public void FillSubCategoryInfo(List<ShopSubCategory> pSubCategories)
	{
		mServerCount = 0f;
		mInitialPos = 0f;
		mFinalPos = 0f;
		
		mServerCount = pSubCategories.Count;
		mGameObjectCount = USWorldShopManager.Instance.subCategoryInfoComponents.Length;
		
		mInitialPos = (mGameObjectCount - mServerCount) / 2;
		mFinalPos = mInitialPos;
		mInitialPos = Mathf.Floor(mInitialPos);
		mFinalPos = Mathf.Ceil(mFinalPos);
		mFinalPos = mGameObjectCount - mFinalPos;
		
		mCurrentSubCategoryId = 0;
		
		for(int i = 0; i < mGameObjectCount; i++)
		{
			SubcategoryDataInfo lSubCategoryInfo = USWorldShopManager.Instance.subCategoryInfoComponents[i];
			
			if(i < mInitialPos || i >= mFinalPos)
			{
				lSubCategoryInfo.gameObject.GetComponent<Renderer>().enabled = false;
				lSubCategoryInfo.gameObject.SetActiveRecursively(false);
				
				lSubCategoryInfo.SetSubCategoryInfo(null, -1);
			}
			else
			{
				lSubCategoryInfo.gameObject.GetComponent<Renderer>().enabled = true;
				lSubCategoryInfo.gameObject.SetActiveRecursively(true);
				
				lSubCategoryInfo.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", pSubCategories[mCurrentSubCategoryId].Image);
				lSubCategoryInfo.SetSubCategoryInfo(pSubCategories[mCurrentSubCategoryId], mCurrentSubCategoryId);
				mCurrentSubCategoryId++;
			}
			USWorldShopManager.Instance.GetSubCategoryOver( lSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
			USWorldShopManager.Instance.GetSubCategoryUnder( lSubCategoryInfo.gameObject).GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Destroys every current item card and empties the shared item, info and slider-position
	/// lists; a list is only cleared and replaced when it is not null.
	/// </summary>
	public void DestroyItemCards()
	{
		if(USWorldShopManager.Instance.itemGameObjects != null)
		{
			for(int i = 0; i < USWorldShopManager.Instance.itemGameObjects.Count; i++)
			{
				Object.Destroy(USWorldShopManager.Instance.itemGameObjects[i]);
			}
			
			// Object.Destroy takes effect later in the frame, so the card objects may still exist
			// until then, but they are no longer referenced by the list.
			USWorldShopManager.Instance.itemGameObjects.Clear();
			USWorldShopManager.Instance.itemGameObjects = new List<GameObject>();
		}
		
		if( USWorldShopManager.Instance.itemInfoComponents != null )
		{
			USWorldShopManager.Instance.itemInfoComponents.Clear();
			USWorldShopManager.Instance.itemInfoComponents = new List<ItemDataInfo>();
		}
		if( USWorldShopManager.Instance.sliderPositions != null )
		{
			USWorldShopManager.Instance.sliderPositions.Clear();
			USWorldShopManager.Instance.sliderPositions = new List<float>();
		}
	}
	
	/// <summary>
	/// Fills one card's names, icons, lock state and cursor scripts, then its prices and buy
	/// buttons. mItemCard must already be the instantiated card for product pId; later helpers use
	/// the mItemCardChild and lock icon fields set here.
	/// </summary>
	private void SetItemTextAndTexture(int pId) {
		string lItemNameSmall = string.Empty;
		string lItemNameBig = string.Empty;
			
		// Names under 17 characters go on the small card as-is; longer ones are passed to
		// UnicodeText.TitleShortener with 14. The large card uses 29 and 24 in the same way.
		if(mItemProducts[pId].Name.Length < 17)
			lItemNameSmall = mItemProducts[pId].Name;
		else
			lItemNameSmall = UnicodeText.TitleShortener(mItemProducts[pId].Name, 14);

		if(mItemProducts[pId].Name.Length < 29)
			lItemNameBig = mItemProducts[pId].Name;
		else
			lItemNameBig = UnicodeText.TitleShortener(mItemProducts[pId].Name, 24);
		
		mItemCardChild = mItemCard.transform.FindChild("WS_ItemCard").gameObject;
		
		mItemCardSmIcon = mItemCardChild.transform.FindChild("SM_ItemIcon").gameObject;
		mItemCardSmIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", mItemProducts[pId].Image2D);
		
		mItemCardSmName = mItemCardChild.transform.FindChild("SM_ItemName").gameObject;
		mItemCardSmName.GetComponent<TextMesh>().text = lItemNameSmall;
		
		mItemCardSmNameShadow = mItemCardChild.transform.FindChild("SM_ItemNameShadow").gameObject;
		mItemCardSmNameShadow.GetComponent<TextMesh>().text = lItemNameSmall;
		
		mItemCardLgIcon = mItemCardChild.transform.FindChild("LG_ItemIcon").gameObject;
		mItemCardLgIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", mItemProducts[pId].Image2D);
		
		mItemCardLgDescription = mItemCardChild.transform.FindChild("LG_ItemDescription").gameObject;
		mItemCardLgDescription.GetComponent<TextMesh>().text = mItemProducts[pId].Description;
		
		mItemCardLgLockIcon = mItemCardChild.transform.FindChild("LG_LockIcon").gameObject;
		mItemCardLgLockIcon.GetComponent<Renderer>().enabled = mItemProducts[pId].IsLocked;
		// Each call adds a MeshCollider to the large lock icon whether or not the item is locked.
		mItemCardLgLockIcon.AddComponent<MeshCollider>();
		
		mItemCardLgLockLevel = mItemCardChild.transform.FindChild("LG_LockLvl").gameObject;
		mItemCardLgLockLevel.GetComponent<Renderer>().enabled = false;
		
		mItemCardLgLockLevelShadow = mItemCardChild.transform.FindChild("LG_LockLvlShadow").gameObject;
		mItemCardLgLockLevelShadow.GetComponent<Renderer>().enabled = false;
		
		mItemCardSmLockIcon = mItemCardChild.transform.FindChild("SM_LockIcon").gameObject;
		mItemCardSmLockIcon.GetComponent<Renderer>().enabled = mItemProducts[pId].IsLocked;

	// A required level outside 0 to 50 is treated as 0, so the XP lock texture lookup below stays
	// inside the 51-entry array.
	int requiredLevel = mItemProducts[pId].RequiredLevel;
	if ( requiredLevel < 0 || requiredLevel >= mLevelXPLockTexture.Length ) {
		requiredLevel = 0;
	}
	int playerLevel = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
	// Level not yet reached. If the item is also locked, free-play mode above maxFreePlayXPLevel
	// gets the members-only look; otherwise both lock icons show the texture for that level. If it
	// is not locked, the buttons simply get cursor scripts.
	if ( requiredLevel > playerLevel ) {
			if (mItemProducts[pId].IsLocked)
			{
				if(GameSettings.isFreePlayMode && requiredLevel > GameConfig.Instance.maxFreePlayXPLevel)
				{
					SetMembersOnly(pId);
				}
				else
				{
					(mItemCardLgLockIcon.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", mLevelXPLockTexture[requiredLevel]);
					(mItemCardSmLockIcon.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", mLevelXPLockTexture[requiredLevel]);
					SetCursorScript(mItemCardChild, true, true);
				}
	    	}
	    else
	    {
	    	SetCursorScript(mItemCardChild, true, false);
	    }
	}
		else if ( mItemProducts[pId].IsLocked )
		{
			// Level reached but still locked: only free-play mode gets the members-only look;
			// otherwise no cursor script is added to this card.
			if(GameSettings.isFreePlayMode)
			{
				SetMembersOnly(pId);
			}
		}
		else
	    {
	    	SetCursorScript(mItemCardChild, true, false);
	    }
	
	    // Runs on every path, so each card always gets its price text and buy-button state,
	    // whatever its lock state.
	    CheckMoneyAndSetItem(pId);
		
		mItemCardLgNameShadow = mItemCardChild.transform.FindChild("LG_ItemNameShadow").gameObject;
		mItemCardLgNameShadow.GetComponent<TextMesh>().text = lItemNameBig;
		
		mItemCardLgName = mItemCardChild.transform.FindChild("LG_ItemName").gameObject;
		mItemCardLgName.GetComponent<TextMesh>().text = lItemNameBig;
	}
	
	/// <summary>
	/// Shows the members-only look: a greyscale copy of the small icon (the large icon keeps its
	/// colour), the tier lock texture on both lock icons, a BillboardEvent built from a
	/// Content/Banner node, and cursor scripts with the large currency buttons left out.
	/// </summary>
	void SetMembersOnly(int pId) {
		if(mItemProducts[pId].Image2D != null)
		{
			// GreyscaleTexture makes a new Texture2D each time, so every members-only card gets
			// its own greyscale copy.
			mItemCardSmIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", GreyscaleTexture(mItemProducts[pId].Image2D));
		}
		else
		{
			Debugger.LogError("Item Product " + mItemProducts[pId].Name + " has no image 2d");
		}
		
		(mItemCardLgLockIcon.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", mLockTierTexture);
		(mItemCardSmLockIcon.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", mLockTierTexture);
		
		BillboardEvent mEvent = mItemCardChild.AddComponent<BillboardEvent>();
		TreeNode node = new TreeNode();
		node.AddChild(
			"Content", USFreePlaySettings.freePlayImage );
		node.AddChild(
			"Banner", BillboardAdvertizingUIManager.Banner.Collection.ToString() );
		mEvent.SerializeFrom(node);
		SetCursorScript(mItemCardChild, true, true);
	}
		
	/// <summary>
	/// Returns a new greyscale copy with the source's size and format and no mipmaps; the source
	/// texture is left unchanged. GetPixels needs a readable source texture.
	/// </summary>
	Texture2D GreyscaleTexture(Texture2D textureToGray){
		if ( textureToGray == null ) {
			return null;
		}
		
		//Create new texture
		Texture2D ret_texture = new Texture2D(textureToGray.width, textureToGray.height, textureToGray.format, false);
		//Then Setpixels of the texture2d to just get a copy of the entire thing.
		ret_texture.SetPixels( textureToGray.GetPixels() ); 
		// Apply uploads the copied pixels; MakeGreyscale then reads them back, changes them and
		// applies again.
		ret_texture.Apply();
		MakeGreyscale(ret_texture);
		
		return ret_texture;
	}
		
	/// <summary>
	/// Replaces each pixel with its luma in all three colour channels and keeps alpha, then uploads
	/// the result.
	/// </summary>
	void MakeGreyscale(Texture2D texture){
		Color[] clrPixels = texture.GetPixels();
		float luma;
	
		for(int idx = 0; idx < clrPixels.Length; idx++){
			Color clr = clrPixels[idx];
			// Rec. 601 luma weights. Example: pure red (1,0,0) becomes 0.299 grey; white stays 1.
			luma = 0.299f * clr.r + 0.587f * clr.g + 0.114f * clr.b;
			Color desaturatedClr = new Color(luma, luma, luma, clr.a);
			clrPixels[idx] = desaturatedClr;
		}
		texture.SetPixels(clrPixels);
		texture.Apply();
	} 
	
	/// <summary>
	/// Adds hover and click cursor textures to a card's buttons. For buy cards the small points
	/// card also gets one. Every child whose name starts with WS_Button_ gets one, except that when
	/// locked the large currency buttons (WS_Button_LGcurrency...) are skipped so they show no
	/// clickable cursor.
	/// </summary>
	private void SetCursorScript(GameObject card, bool buyCard, bool locked)
	{
		GameObject pointsCardObj = null;
		 
		// The sell card passes false; it only looks up LG_Card_Points, and that object gets no
		// cursor script.
		if(buyCard)
		{
			pointsCardObj = card.transform.FindChild("SM_Card_Points").gameObject;
			CursorScript lScript = pointsCardObj.AddComponent<CursorScript>();
			lScript.overCursorTexture = CursorManager.buttonOverFace;
			lScript.clickCursorTexture = CursorManager.buttonClickFace;
		}
		else
		{
			pointsCardObj = card.transform.FindChild("LG_Card_Points").gameObject;
		}

		if(pointsCardObj == null)
			return;
		
		// pointsCardObj is reused as the loop variable; only direct children are checked, not
		// deeper descendants.
		for(int i = 0; i < card.transform.childCount; i++)
		{
			pointsCardObj = card.transform.GetChild(i).gameObject;
			
			if(pointsCardObj.name.StartsWith("WS_Button_"))
			{
				// Same as: not locked, or the name does not start with WS_Button_LGcurrency.
				if(!locked
					||
					(
						locked
						&&
						!pointsCardObj.name.StartsWith("WS_Button_LGcurrency")
					)
				)
				{
					CursorScript lScript = pointsCardObj.AddComponent<CursorScript>();
					lScript.overCursorTexture = CursorManager.buttonOverFace;
					lScript.clickCursorTexture = CursorManager.buttonClickFace;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the price texts and buy buttons for product pId on the card in mItemCardChild. Only the
	/// button set for the item's currency is active. Buttons are enabled only when the price fits
	/// the player's balance in that currency and the item is unlocked.
	/// </summary>
	public void CheckMoneyAndSetItem(int pId)
	{

		mItemCardLgBuyButton = mItemCardChild.transform.Find("WS_Button_LGcurrency_AW").gameObject;
		mItemCardLgBuyButtonDisabled = mItemCardChild.transform.Find("WS_Button_LGcurrency_AW_disabled").gameObject;
		mItemCardLgBuyButtonHighlight = mItemCardChild.transform.Find("WS_Button_LGcurrency_AW_highlight").gameObject;
		mItemCardLgBuyButtonPressed = mItemCardChild.transform.Find("WS_Button_LGcurrency_AW_pressed").gameObject;
		
		mItemCardLgBuyEPointsButton = mItemCardChild.transform.Find("WS_Button_LGcurrency_G").gameObject;
		mItemCardLgBuyEPointsButtonDisabled = mItemCardChild.transform.Find("WS_Button_LGcurrency_G_disabled").gameObject;
		mItemCardLgBuyEPointsButtonHighlight = mItemCardChild.transform.Find("WS_Button_LGcurrency_G_highlight").gameObject;
		mItemCardLgBuyEPointsButtonPressed = mItemCardChild.transform.Find("WS_Button_LGcurrency_G_pressed").gameObject;
		
		mItemCardSmBuyButton = mItemCardChild.transform.Find("WS_Button_SMcurrency_AW").gameObject;
		mItemCardSmBuyButtonDisabled = mItemCardChild.transform.Find("WS_Button_SMcurrency_AW_disabled").gameObject;
		
		mItemCardSmBuyEPointsButton = mItemCardChild.transform.Find("WS_Button_SMcurrency_G").gameObject;
		mItemCardSmBuyEPointsButtonDisabled = mItemCardChild.transform.Find("WS_Button_SMcurrency_G_disabled").gameObject;
		
		mItemCardSmPrice = mItemCardChild.transform.FindChild("SM_ItemPrice").gameObject;
		mItemCardSmPriceShadow = mItemCardChild.transform.FindChild("SM_ItemPriceShadow").gameObject;
		
		mItemCardLgPriceShadow = mItemCardChild.transform.FindChild("LG_ItemPriceShadow").gameObject;
		mItemCardLgPrice = mItemCardChild.transform.FindChild("LG_ItemPrice").gameObject;

		mItemCardCloseButton = mItemCardChild.transform.Find("WS_Button_CloseX").gameObject;
		mItemCardCloseButtonDisabled = mItemCardChild.transform.Find("WS_Button_CloseX_disable").gameObject;
		mItemCardCloseButtonHighlight = mItemCardChild.transform.Find("WS_Button_CloseX_highlight").gameObject;
		mItemCardCloseButtonPressed = mItemCardChild.transform.Find("WS_Button_CloseX_pressed").gameObject;

		// The close button is reset to the same state on every call; its tooltip comes from the
		// LOC_Close_Card localization key.
		ButtonHandler lBuyCardCloseButtonHandler = mItemCardCloseButton.GetComponent<ButtonHandler>();
		lBuyCardCloseButtonHandler.SetState(
			mItemCardCloseButton,
			mItemCardCloseButtonHighlight,
			mItemCardCloseButtonPressed,
			mItemCardCloseButtonDisabled,
			false,
			true
		);
		lBuyCardCloseButtonHandler.tooltip = Localization.Instance.Get("LOC_Close_Card");
		
		// Case-sensitive match on the currency name: only exactly "ePoints" uses real money and
		// the G buttons; any other name uses normal money and the AW buttons.
		if(mItemProducts[pId].FkCurrency.Name == "ePoints")
		{
			mItemCard.GetComponentInChildren<ItemDataInfo>().SetIsRealMoney(true);
			mItemCardSmPrice.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			mItemCardSmPriceShadow.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			
			mItemCardLgPrice.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			mItemCardLgPriceShadow.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			
			mItemCardLgBuyButton.GetComponent<ButtonHandler>().SetState(
				mItemCardLgBuyButton,
				mItemCardLgBuyButtonHighlight,
				mItemCardLgBuyButtonPressed,
				mItemCardLgBuyButtonDisabled,
				false,
				false
			);
			// The unused currency's large button is set to its plain state first and then
			// deactivated, so a card that switches currency does not keep an old enabled or
			// disabled look.
			mItemCardLgBuyButton.SetActiveRecursively(false);
			
			mItemCardSmBuyButton.GetComponent<Renderer>().enabled = false;
			mItemCardSmBuyButton.SetActiveRecursively(false);
			mItemCardSmBuyButtonDisabled.GetComponent<Renderer>().enabled = false;
			mItemCardSmBuyButtonDisabled.SetActiveRecursively(false);
			
			mItemCardLgBuyEPointsButton.SetActiveRecursively(true);
			mItemCardSmBuyEPointsButton.GetComponent<Renderer>().enabled = true;
			mItemCardSmBuyEPointsButton.SetActiveRecursively(true);
			mItemCardSmBuyEPointsButtonDisabled.GetComponent<Renderer>().enabled = true;
			mItemCardSmBuyEPointsButtonDisabled.SetActiveRecursively(true);

			// Price equal to the balance counts as affordable. Example: price 50 with 40 real
			// money on an unlocked item shows the disabled small button and a red price; when
			// locked the price stays white.
			if(mItemProducts[pId].Price <= USWorldShopManager.Instance.playerRealMoney && !mItemProducts[pId].IsLocked)
			{
				mItemCardLgBuyEPointsButton.GetComponent<ButtonHandler>().SetState(
					mItemCardLgBuyEPointsButton,
					mItemCardLgBuyEPointsButtonHighlight,
					mItemCardLgBuyEPointsButtonPressed,
					mItemCardLgBuyEPointsButtonDisabled,
					false,
					true
				);
				mItemCardSmBuyEPointsButton.GetComponent<Renderer>().enabled = true;
				mItemCardSmBuyEPointsButtonDisabled.GetComponent<Renderer>().enabled = false;
				
				mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
				mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
			}
			else
			{
				mItemCardLgBuyEPointsButton.GetComponent<ButtonHandler>().SetState(
					mItemCardLgBuyEPointsButton,
					mItemCardLgBuyEPointsButtonHighlight,
					mItemCardLgBuyEPointsButtonPressed,
					mItemCardLgBuyEPointsButtonDisabled,
					true,
					true
				);
				mItemCardSmBuyEPointsButton.GetComponent<Renderer>().enabled = false;
				mItemCardSmBuyEPointsButtonDisabled.GetComponent<Renderer>().enabled = true;

				// Locked items are not tinted red even when unaffordable, because the lock, not
				// money, is what blocks them.
				if(mItemProducts[pId].IsLocked)
				{
					mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
					mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
				}
				else
				{
					mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorHighlighted);
					mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorHighlighted);
				}
			}
		}
		else 
		{
			// Normal-money path, the mirror image of the ePoints branch: AW buttons active, G
			// buttons hidden, balance from playerNormalMoney.
			mItemCard.GetComponentInChildren<ItemDataInfo>().SetIsRealMoney(false);
			mItemCardSmPrice.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			mItemCardSmPriceShadow.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			
			mItemCardLgPrice.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			mItemCardLgPriceShadow.GetComponent<TextMesh>().text = mItemProducts[pId].Price.ToString();
			
			mItemCardLgBuyButton.SetActiveRecursively(true);
			mItemCardSmBuyButton.GetComponent<Renderer>().enabled = true;
			mItemCardSmBuyButton.SetActiveRecursively(true);
			mItemCardSmBuyButtonDisabled.GetComponent<Renderer>().enabled = true;
			mItemCardSmBuyButtonDisabled.SetActiveRecursively(true);
			
			mItemCardLgBuyEPointsButton.GetComponent<ButtonHandler>().SetState(
				mItemCardLgBuyEPointsButton,
				mItemCardLgBuyEPointsButtonHighlight,
				mItemCardLgBuyEPointsButtonPressed,
				mItemCardLgBuyEPointsButtonDisabled,
				false,
				false
			);
			mItemCardLgBuyEPointsButton.SetActiveRecursively(false);
			
			mItemCardSmBuyEPointsButton.GetComponent<Renderer>().enabled = false;
			mItemCardSmBuyEPointsButton.SetActiveRecursively(false);
			mItemCardSmBuyEPointsButtonDisabled.GetComponent<Renderer>().enabled = false;
			mItemCardSmBuyEPointsButtonDisabled.SetActiveRecursively(false);

			// Same rule as the ePoints branch, checked against playerNormalMoney.
			if(mItemProducts[pId].Price <= USWorldShopManager.Instance.playerNormalMoney && !mItemProducts[pId].IsLocked)
			{
				mItemCardLgBuyButton.GetComponent<ButtonHandler>().SetState(
					mItemCardLgBuyButton,
					mItemCardLgBuyButtonHighlight,
					mItemCardLgBuyButtonPressed,
					mItemCardLgBuyButtonDisabled,
					false,
					true
				);
				mItemCardSmBuyButton.GetComponent<Renderer>().enabled = true;
				mItemCardSmBuyButtonDisabled.GetComponent<Renderer>().enabled = false;

				mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
				mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
			}
			else
			{
				mItemCardLgBuyButton.GetComponent<ButtonHandler>().SetState(
					mItemCardLgBuyButton,
					mItemCardLgBuyButtonHighlight,
					mItemCardLgBuyButtonPressed,
					mItemCardLgBuyButtonDisabled,
					true,
					true
				);
				mItemCardSmBuyButton.GetComponent<Renderer>().enabled = false;
				mItemCardSmBuyButtonDisabled.GetComponent<Renderer>().enabled = true;
				if(mItemProducts[pId].IsLocked)
				{
					mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
					mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorNormal);
				}
				else
				{
					mItemCardLgPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorHighlighted);
					mItemCardSmPrice.GetComponent<TextMesh>().GetComponent<Renderer>().material.SetColor("_Color", mColorHighlighted);
				}
			}
		}
	}
	
	/// <summary>
	/// Re-runs only the money and button pass on every existing card, for example after the
	/// player's balances change. It assumes itemGameObjects still matches mItemProducts index for
	/// index.
	/// </summary>
	public void RefreshItemInfo()
	{
		if(mItemProducts != null)
		{
			for(int i = 0; i < mItemProducts.Count; i++)
			{
				// CheckMoneyAndSetItem reads these two fields, so they must point at card i before
				// each call.
				mItemCard = USWorldShopManager.Instance.itemGameObjects[i];
				mItemCardChild = mItemCard.transform.FindChild("WS_ItemCard").gameObject;
				CheckMoneyAndSetItem(i);
			}
		}
	}
	
	/// <summary>
	/// Fills the one sell card from an item: name, icon, description, price, and the sell and close
	/// buttons. Part references are found on first use and cached in fields.
	/// </summary>
	public void FillSellCardInfo(ShopProductItem pItemToSell)
	{
		string lItemNameBig = string.Empty;
			
		if(pItemToSell.Name.Length < 29)
			lItemNameBig = pItemToSell.Name;
		else
			lItemNameBig = UnicodeText.TitleShortener(pItemToSell.Name, 24);
		
		// Once found, the cached references are reused on later calls, so they keep pointing at
		// the first sell card found even if sellCardObject is later replaced.
		if(mSellCardChild == null)
		{
			mSellCardChild = USWorldShopManager.Instance.sellCardObject.transform.FindChild("WS_ItemCard").gameObject;
		}
		if(mSellCardLgIcon == null)
		{
			mSellCardLgIcon = mSellCardChild.transform.FindChild("LG_ItemIcon").gameObject;
		}
		mSellCardLgIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", pItemToSell.Image2D);
		if(mSellCardLgDescription == null)
		{
			mSellCardLgDescription = mSellCardChild.transform.FindChild("LG_ItemDescription").gameObject;
		}
		mSellCardLgDescription.GetComponent<TextMesh>().text = pItemToSell.Description;
		if(mSellCardLgPriceShadow == null)
		{
			mSellCardLgPriceShadow = mSellCardChild.transform.FindChild("LG_ItemPriceShadow").gameObject;
		}
		mSellCardLgPriceShadow.GetComponent<TextMesh>().text = pItemToSell.Price.ToString();
		if(mSellCardLgPrice == null)
		{
			mSellCardLgPrice = mSellCardChild.transform.FindChild("LG_ItemPrice").gameObject;
		}
		mSellCardLgPrice.GetComponent<TextMesh>().text = pItemToSell.Price.ToString();
		if(mSellCardLgNameShadow == null)
		{
			mSellCardLgNameShadow = mSellCardChild.transform.FindChild("LG_ItemNameShadow").gameObject;
		}
		mSellCardLgNameShadow.GetComponent<TextMesh>().text = lItemNameBig;
		if(mSellCardLgName == null)
		{
			mSellCardLgName = mSellCardChild.transform.FindChild("LG_ItemName").gameObject;
		}
		mSellCardLgName.GetComponent<TextMesh>().text = lItemNameBig;
		if(mSellCardButton == null)
		{
			mSellCardButton = mSellCardChild.transform.FindChild("WS_Button_Sell").gameObject;
		}
		if(mSellCardButtonDisabled == null)
		{
			mSellCardButtonDisabled = mSellCardChild.transform.FindChild("WS_Button_Sell_disabled").gameObject;
		}
		if(mSellCardButtonHighlight == null)
		{
			mSellCardButtonHighlight = mSellCardChild.transform.FindChild("WS_Button_Sell_highlight").gameObject;
		}
		if(mSellCardButtonPressed == null)
		{
			mSellCardButtonPressed = mSellCardChild.transform.FindChild("WS_Button_Sell_pressed").gameObject;
		}
		mSellCardButton.GetComponent<ButtonHandler>().SetState(
			mSellCardButton,
			mSellCardButtonHighlight,
			mSellCardButtonPressed,
			mSellCardButtonDisabled,
			false,
			true
		);

		if(mSellCardCloseButton == null)
			mSellCardCloseButton = mSellCardChild.transform.Find("WS_Button_CloseX").gameObject;
		if(mSellCardCloseButtonDisabled == null)
			mSellCardCloseButtonDisabled = mSellCardChild.transform.Find("WS_Button_CloseX_disable").gameObject;
		if(mSellCardCloseButtonHighlight == null)
			mSellCardCloseButtonHighlight = mSellCardChild.transform.Find("WS_Button_CloseX_highlight").gameObject;
		if(mSellCardCloseButtonPressed == null)
			mSellCardCloseButtonPressed = mSellCardChild.transform.Find("WS_Button_CloseX_pressed").gameObject;
		
		// buyCard false means every WS_Button_ child of the sell card gets a new CursorScript on
		// each call.
		SetCursorScript(mSellCardChild, false, false);

		ButtonHandler lSellCardCloseButtonHandler = mSellCardCloseButton.GetComponent<ButtonHandler>();
		lSellCardCloseButtonHandler.SetState(
			mSellCardCloseButton,
			mSellCardCloseButtonHighlight,
			mSellCardCloseButtonPressed,
			mSellCardCloseButtonDisabled,
			false,
			true
		);
		lSellCardCloseButtonHandler.tooltip = Localization.Instance.Get("LOC_Close_Card");
		
	}
	
	/// <summary>
	/// Rebuilds the item carousel: clears old cards and the scroller, then makes one card per
	/// product with its slider stop, data component and spline runner, and finally moves the
	/// slider. A null list still clears the old cards before returning.
	/// </summary>
	public void FillItemInfo(List<ShopProductItem> pShopProducts)
	{
		DestroyItemCards();
		USWorldShopManager.Instance.scrollerHandler.Reset();
		
		// The clear and reset above run first, so a null list leaves an empty carousel.
		if(pShopProducts == null)
		{
			Debugger.LogError("pShopProducts are null");
			return;
		}
		
		// Integer division picks the middle card as current: 5 products gives 2, 4 gives 2.
		USWorldShopManager.Instance.currentItemID = pShopProducts.Count/2;
		mItemProducts = pShopProducts;
		// Splits the 2.36 slider range into Count-1 steps. Example with 5 products: step 0.59,
		// stops 1.18, 0.59, 0, -0.59, -1.18.
		mSliderOffSet = 2.36f / (pShopProducts.Count - 1);
		mSliderInitialPosToCreate = 1.18f;
		
		for(int i = 0; i < pShopProducts.Count; i++)
		{
			USWorldShopManager.Instance.sliderPositions.Add(mSliderInitialPosToCreate);
			mSliderInitialPosToCreate -= mSliderOffSet;
			
			// mItemCard and mItemProducts must be set before SetItemTextAndTexture(i) runs,
			// because that method reads both.
			mItemCard = UnityEngine.Object.Instantiate(USWorldShopManager.Instance.itemCardObjectToInstantiate);
			USWorldShopManager.Instance.itemGameObjects.Add(mItemCard);
			mItemCard.transform.parent = USWorldShopManager.Instance.carouselItem.transform;
			
			SetItemTextAndTexture(i);
			
			// The card's ItemDataInfo is found among its children; it gets the product and index i
			// and is added to itemInfoComponents in the same order as the cards.
			mDataInfo = mItemCard.GetComponentInChildren<ItemDataInfo>();
			
			mDataInfo.SetProductItemInfo(pShopProducts[i], i);
			USWorldShopManager.Instance.itemInfoComponents.Add(mDataInfo);
			
			mRunner = mItemCard.AddComponent<SplineRunnerController>();
			mRunner.PositionSpline = USWorldShopManager.Instance.positionSpline;
			// Spline positions are centred on the current card. Example with 5 products and
			// current 2: positions -2, -1, 0, 1, 2.
			mRunner.Position = i - USWorldShopManager.Instance.currentItemID;
			mRunner.TopSpeed = 5f;
			mRunner.Acceleration = 18f;
		}
		
		// With no products there are no slider stops, so the slider goes back to its initial
		// carousel x position.
		if(pShopProducts.Count > 0)
			USWorldShopManager.Instance.RefreshSliderPosition();
		else
			USWorldShopManager.Instance.RefreshSliderPositionByPositionX(USWorldShopManager.Instance.sliderCarouselInitialPosition.x);
	}
}
