/*
 * Builds and refreshes the NPC store screen: a page of up to nine product cards in a 3 by 3 grid,
 * a preview panel for the selected card, the buy button, paging arrows and the NPC's speech
 * bubble. Init must run first, because it resolves every widget the other methods use and
 * allocates the page grid. FillItemInfo is the entry point for a product list: it destroys the
 * previous cards, drops products with no image, copies the current page into mDisplayItemProducts
 * and builds one card per filled slot through SetItemTextAndTexture. FillPreviewItemInfo reads the
 * same page grid by slot index. ScrollLeft, ScrollRight and RefreshItemInfo re-run FillItemInfo on
 * the stored list, and state such as itemGameObjects, currentNPC and player money is shared with
 * USNPCStoreManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class USNPCStoreDataConectionManager {
	public struct PreviewItemCard {
		public UISubPicture picture;
		public UITextArea header;
		public UITextArea description;
		public UITextArea amount;
		public ItemDataInfo cardInfo;
	}
	public PreviewItemCard mPreviewItemCard;

	/// <summary>
	/// One grid card: the slot picture and a GameObject carrying its ItemDataInfo. Because this is
	/// a struct, each Add to itemGameObjects stores a copy, so reusing mItemCard for the next slot
	/// leaves stored entries unchanged.
	/// </summary>
	public struct ItemCard {
		public UISubPicture picture;
		public GameObject cardInfo;
	}
	/// <summary>
	/// Working card reused while FillItemInfo builds slots; after that loop its cardInfo still
	/// refers to the last card built, which is what Close destroys.
	/// </summary>
	public ItemCard mItemCard;

        /// <summary>
        /// Lock skin loaded in Init; SetItemTextAndTexture looks up faces in it named "Locks"
        /// followed by a level from 1 to 20.
        /// </summary>
        private const string mLocksFileName = "UI/Skins/NPCLocks_Texture.txt";

	/// <summary>
	/// Current page as 3 rows by 3 columns; slot index pId maps to row pId / 3 and column pId % 3,
	/// so slot 5 is cell [1][2] and widget "Slot 6".
	/// </summary>
	ShopProductItem[][] mDisplayItemProducts = new ShopProductItem[3][];

	List<UIWidget> mItemCardBtns;
	List<UISubPicture> mLocksBtns;
	UIButton mBuyBtn;
	UITextArea mBuyText;
	UISubPicture mBuyImage;
	UISkin mLockSkin;
	/// <summary>
	/// Per-slot lock overlays "Lock 1" to "Lock 9", stored in slot order so index pId belongs to
	/// slot pId.
	/// </summary>
	List<UISubPicture> mLockSkinReplace;
	UISubPicture mLockMainReplace;
	UITextArea mStoreCaption;
	UIButton mLeftButton;
	UIButton mRightButton;
	UIButton mCloseBtn;
	UISubPicture mPaginationLeft;
	UISubPicture mPaginationRight;
	UITextArea mPage;

	/// <summary>
	/// Highlight of the selected slot; the previous one is hidden before the next one is shown.
	/// </summary>
	UISubPicture mCurSelectedBtn;

	/// <summary>
	/// Single shared instance; the private constructor leaves every widget field null until Init
	/// runs.
	/// </summary>
	public static readonly USNPCStoreDataConectionManager Instance = new USNPCStoreDataConectionManager();

	/// <summary>
	/// Product list last passed to FillItemInfo, held by reference; it stays null until then, which
	/// RefreshItemInfo checks.
	/// </summary>
	List<ShopProductItem> mItemProducts = null;
	ItemDataInfo mDataInfo = null;

	private USNPCStoreDataConectionManager() {}

	/// <summary>
	/// Widgets are resolved by name and cast with as, so a missing widget or one of another type
	/// leaves a field null, and the failure shows up later in whichever method uses that field.
	/// </summary>
	public void Init() {
		mLockSkin = UIManager.Instance.GetSkin(mLocksFileName, true);

		USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("NextChat").visible = false;

		mPreviewItemCard.picture = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Items").FindWidget("Selected Goes Here") as UISubPicture;
		mPreviewItemCard.header = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Description Area").FindWidget("Product Header") as UITextArea; 
		mPreviewItemCard.header.shadow = true;
		mPreviewItemCard.description = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Description Area").FindWidget("Product Body") as UITextArea;
		mPreviewItemCard.amount = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Amount").FindWidget("PlayWht") as UITextArea; 
		mPreviewItemCard.amount.shadow = true;

		mBuyBtn = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Ask Friends Button").FindWidget("Button") as UIButton;
		mBuyText = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Ask Friends Text").FindWidget("PlayWht") as UITextArea; 
		mBuyText.shadow = true;
		mBuyImage = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Money") as UISubPicture;

		mStoreCaption = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("NPC Panel").FindWidget("Later") as UITextArea;

		mLeftButton = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Left Button") as UIButton;
		mRightButton = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Right Button") as UIButton;
		mCloseBtn = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Exit Store") as UIButton; 

		mPaginationLeft = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Pagination Left") as UISubPicture;
		mPaginationRight = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Pagination Right") as UISubPicture;
		mPage = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Main Nav Elements").FindWidget("Page") as UITextArea;

		mCloseBtn.tooltip = USNPCStoreManager.strTCloseStore;
		mCloseBtn.SetDirty();

		mItemCardBtns = new List<UIWidget>();
		mLocksBtns = new List<UISubPicture>();

		mLockSkinReplace = new List<UISubPicture>();

		for (int i = 0; i < 9; i++)
			mLockSkinReplace.Add(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Lock " + (i + 1)) as UISubPicture);

		mLockMainReplace = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Lock Main") as UISubPicture;

		mItemCard = new ItemCard();

		// Rows are allocated once; SetupDisplayItems overwrites cells in place on each page
		// change.
		for (int i = 0; i < 3; i++)
			mDisplayItemProducts[i] = new ShopProductItem[3];
               
		NotificationService<bool>.Notify("Loaded All Assets", true);
	}

	/// <summary>
	/// Tears down the previous page's cards: clears each slot picture's child widgets and destroys
	/// its ItemDataInfo GameObject. The null test also skips a card whose GameObject Close already
	/// destroyed, since Unity's == reports destroyed objects as null.
	/// </summary>
	public void DestroyItemCards() {
		for (int i = 0; i < USNPCStoreManager.Instance.itemGameObjects.Count; i++) {
			USNPCStoreManager.Instance.itemGameObjects[i].picture.DestroyAllWidgets();
			if (USNPCStoreManager.Instance.itemGameObjects[i].cardInfo != null)
				Object.DestroyImmediate(USNPCStoreManager.Instance.itemGameObjects[i].cardInfo);
		}
		USNPCStoreManager.Instance.itemGameObjects.Clear();
                USNPCStoreManager.Instance.itemGameObjects = new System.Collections.Generic.List<ItemCard>();
	}

	/// <summary>
	/// Drops products without a texture, because the card and preview builders read Image2D.width
	/// and height. Candidates are gathered first, since removing from a List while enumerating it
	/// with foreach throws. mItemProducts is the caller's list, so the caller sees the removal too.
	/// </summary>
	void RemoveAllMissingIconItems() {
		List<ShopProductItem> itemsToRemove = new List<ShopProductItem>();

		foreach (ShopProductItem currentItem in mItemProducts)
			if (currentItem.Image2D == null)
				itemsToRemove.Add(currentItem);

		foreach (ShopProductItem remove in itemsToRemove)
			mItemProducts.Remove(remove);
	}

	/// <summary>
	/// Scroll position counted in rows of three: the first shown product is mScrollIndex * 3, and a
	/// page step changes it by 3, moving nine products. A value of 3 means products 9 to 17, shown
	/// as page 2.
	/// </summary>
	int mScrollIndex = 0;

	void SetupDisplayItems() {
		RemoveAllMissingIconItems();

		int displayIndex = 0;

		List<ShopProductItem> disProds = new List<ShopProductItem>();

		// Takes at most nine products from the scroll offset; with 14 products and mScrollIndex 3,
		// disProds receives products 9 to 13.
		for (int i = mScrollIndex * 3; i < (mScrollIndex * 3) + 9 && i < mItemProducts.Count; i++)
			disProds.Add(mItemProducts[i]);

		int mDisCount = 0;

		// Fills the grid row by row and stops at the first slot with no product; in that example
		// rows 0 and 1 get 3 and 2 products and mDisCount is 5. Cells past that count are not
		// written by this call.
		for (int i = 0; i < 3; i++) {
                    bool done = false;
                    for (int j = 0; j < 3; j++) {
                        if (displayIndex >= disProds.Count) {
                            done = true;
                            break;
                        }
                    
                        mDisplayItemProducts[i][j] = disProds[displayIndex];

                        displayIndex++;
			                            mDisCount++;
			}
			
			if (done)
				break;
		}
		// FillItemInfo builds exactly this many cards and hides the remaining slots.
		mItemDisplayCount = mDisCount;
	}
      
        private int mItemNumOnRow;
        private int mItemNumOnLastRow;
        private int mItemDisplayCount;

        
        /// <summary>
        /// The left arrow is active only after the first page. The right arrow is active only while
        /// a product lies beyond the current page: with 9 products, 0 * 3 + 9 &gt;= 9 disables it;
        /// with 10 it stays enabled.
        /// </summary>
        public void SetScrollerIcons() {
            if (mScrollIndex == 0)	{
			mLeftButton.SetState(UIButton.State.Enabled, false);
			mLeftButton.tooltip = USNPCStoreManager.strTLeftArrowCannotScroll;
                mLeftButton.SetDirty();
		} else {
			mLeftButton.SetState(UIButton.State.Enabled, true);
			mLeftButton.tooltip = USNPCStoreManager.strTLeftArrowCanScroll;
                mLeftButton.SetDirty();
            }

            if (mScrollIndex * 3 + 9 >= mItemProducts.Count) {
			mRightButton.SetState(UIButton.State.Enabled, false);
			mRightButton.tooltip = USNPCStoreManager.strTRightArrowCannotScroll;
                mRightButton.SetDirty();
		} else {
			mRightButton.SetState(UIButton.State.Enabled, true);
			mRightButton.tooltip = USNPCStoreManager.strTRightArrowCanScroll;
                mRightButton.SetDirty();
            }
	}

	/// <summary>
	/// Shows slot pId of the current page in the preview panel and sets the buy button, lock
	/// overlay and NPC reaction from the product's state. Locked is checked before affordability,
	/// and only Coinz and ePoints prices are compared with the player's money, so any other
	/// currency counts as affordable. With changeCaption false the panel is refreshed without a new
	/// NPC line or animation.
	/// </summary>
	public void FillPreviewItemInfo(int pId, bool changeCaption) {
		if (mCurSelectedBtn != null)
			mCurSelectedBtn.visible = false;

		// ePoints products highlight the slot's "G Slot" child, all others its "AW Slot" child.
		if (mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints") {
			mCurSelectedBtn = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (pId + 1)).FindWidget("G Slot") as UISubPicture;
			(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (pId + 1)).FindWidget("G Slot") as UISubPicture).visible = true;
		}
		else {
			mCurSelectedBtn = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (pId + 1)).FindWidget("AW Slot") as UISubPicture;
			(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (pId + 1)).FindWidget("AW Slot") as UISubPicture).visible = true;
		}
		

		// A one-face skin spanning the whole product texture, so the preview shows the full image
		// at its own pixel size.
		UISkin skinTemp = new UISkin();
		skinTemp.name = mDisplayItemProducts[pId / 3][pId % 3].Name;
			skinTemp.texture = mDisplayItemProducts[pId / 3][pId % 3].Image2D;
		UIFace faceTemp = new UIFace();
		faceTemp.name = "ItemImage";
		faceTemp.position = new Vector2(0, 0);
			faceTemp.size = new Vector2(mDisplayItemProducts[pId / 3][pId % 3].Image2D.width, mDisplayItemProducts[pId / 3][pId % 3].Image2D.height);
		skinTemp.faces = new System.Collections.Generic.List<UIFace>();
		skinTemp.faces.Add(faceTemp);

		mPreviewItemCard.picture.Set(skinTemp, "ItemImage");
		mPreviewItemCard.picture.SetDirty();

			mPreviewItemCard.header.text = mDisplayItemProducts[pId / 3][pId % 3].Name;
		mPreviewItemCard.header.SetDirty();
			mPreviewItemCard.description.text = mDisplayItemProducts[pId / 3][pId % 3].Description;
		mPreviewItemCard.description.SetDirty();
			mPreviewItemCard.amount.text = mDisplayItemProducts[pId / 3][pId % 3].Price.ToString();
		mPreviewItemCard.amount.SetDirty();
			if (mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints")
			mBuyImage.SetFace("Icon GCurrency", true);
		else
			mBuyImage.SetFace("Icon AWCurrency", true);

			if (mDisplayItemProducts[pId / 3][pId % 3].IsLocked) {
			mBuyBtn.SetState(UIButton.State.Enabled, false);

				// Finds the highest relationship level not above the item's required level: with
				// levels 1, 5 and 10 and RequiredLevel 7, highestLevel becomes 5.
				int level = mDisplayItemProducts[pId / 3][pId % 3].RequiredLevel;
			int highestLevel = 0;

		if (USNPCStoreManager.Instance.relationshipLevels != null) {
			foreach (GSFNpcRelationshipLevel l in USNPCStoreManager.Instance.relationshipLevels) {
							if (level >= l.level && highestLevel < l.level)
					highestLevel = l.level;
			}
		}
		// A result of 0, where no level is low enough, or 21 and above falls back to 1, so the
		// reported level stays between 1 and 20.
		if (highestLevel < 1 || highestLevel >= 21)
			highestLevel = 1;

		// string.Clone returns the same instance; the shared template stays unchanged because
		// Replace returns new strings. %1 receives the level and %2 the current NPC's name.
		string strTBuyItemLocked = USNPCStoreManager.strTBuyLocked.Clone() as string;
		strTBuyItemLocked = strTBuyItemLocked.Replace("%1", highestLevel.ToString());
		strTBuyItemLocked=strTBuyItemLocked.Replace("%2",NPCController.ReplaceName(NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.npcName));

				mBuyBtn.tooltip = strTBuyItemLocked;
			mBuyBtn.SetDirty();
		} else if ((mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "Coinz" && USNPCStoreManager.Instance.playerNormalMoney < mDisplayItemProducts[pId / 3][pId % 3].Price) ||
				(mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints" && USNPCStoreManager.Instance.playerRealMoney < mDisplayItemProducts[pId / 3][pId % 3].Price)) {
			mBuyBtn.SetState(UIButton.State.Enabled, false);
			mBuyBtn.tooltip = USNPCStoreManager.strTBuyNoMoney;
			mBuyBtn.SetDirty();
		} else {
			mBuyBtn.SetState(UIButton.State.Enabled, true);
			mBuyBtn.tooltip = USNPCStoreManager.strTBuyUnlocked;
			mBuyBtn.SetDirty();
		}

			// Copies the slot's lock overlay, which SetItemTextAndTexture set to the
			// level-specific lock face, into the preview's main lock, renaming the face to
			// "ItemImage" so Set can find it by that name.
			if (mDisplayItemProducts[pId / 3][pId % 3].IsLocked) {
			UISkin lockSkin = new UISkin();
			lockSkin.name = mLockSkinReplace[pId].name;
			lockSkin.texture = mLockSkinReplace[pId].texture;
			UIFace lockFace = new UIFace();
			lockFace.name = "ItemImage";
			lockFace.position = mLockSkinReplace[pId].face.position;
			lockFace.size = mLockSkinReplace[pId].face.size;
			lockSkin.faces = new System.Collections.Generic.List<UIFace>();
			lockSkin.faces.Add(lockFace);

			mLockMainReplace.Set(lockSkin, "ItemImage");
			mLockMainReplace.SetDirty();
			mLockMainReplace.visible= true;

			if (changeCaption)
			{
							List<string> lockedCaption = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.lockedSelectedItem;

				// Random.Range with int bounds excludes the maximum, so any caption can be picked;
				// with an empty list it returns 0 and the index lookup throws.
				string strTempCaption = lockedCaption[UnityEngine.Random.Range(0, lockedCaption.Count)].Clone() as string;

				SetCaption(strTempCaption);

				NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("ClickCardNoMoney");
			}
                } else if ((mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "Coinz" && USNPCStoreManager.Instance.playerNormalMoney < mDisplayItemProducts[pId / 3][pId % 3].Price) ||
				  (mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints" && USNPCStoreManager.Instance.playerRealMoney < mDisplayItemProducts[pId / 3][pId % 3].Price)) {
			mLockMainReplace.visible = false;

			if (changeCaption) {
							List<string> noMoneyCaption = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.noMoneySelectedItem;

				string strTempCaption = noMoneyCaption[UnityEngine.Random.Range(0, noMoneyCaption.Count)].Clone() as string;

				SetCaption(strTempCaption);

				NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("ClickCardNoMoney");
			}
		} else {
			// The affordable branch only hides the main lock and picks a caption; unlike the other
			// two branches it plays no animation.
			mLockMainReplace.visible = false;

			if (changeCaption)
			{
					List<string> goodCaption = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.goodSelectedItem;
			
					string strTempCaption = goodCaption[UnityEngine.Random.Range(0, goodCaption.Count)].Clone() as string;

				SetCaption(strTempCaption);

			}

		}
	}

	/// <summary>
	/// Shows the welcome line matching the current NPC's relationship level, or the last line when
	/// the level runs past the list: with three captions and level 5, caption 2 is shown.
	/// </summary>
	public void SetCaption() {
		int level = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].level;

			int capCount = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.welcomeCaption.Count;

		if ((capCount - 1) >= level)
				SetCaption(NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.welcomeCaption[level]);
		else
				SetCaption(NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.welcomeCaption[capCount - 1]);
	}


	/// <summary>
	/// Puts the caption in the NPC bubble and resizes the bubble to fit the text. The NPC panel and
	/// its pointer are looked up from the UI root, while the caption and player bubble come from
	/// the store widget.
	/// </summary>
	public void SetCaption(string caption) {
		UISubPicture PlayerPointer = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Player Bubble") as UISubPicture;
		UIWidget NPCPanel = UIManager.Instance.root.FindWidget("NPC Panel");
		UISubPicture NPCPointer = NPCPanel.FindWidget("Pointer") as UISubPicture;

		UITextArea storeCaption = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("NPC Panel").FindWidget("Later") as UITextArea;

		if (storeCaption!=null)
		{
			storeCaption.text = caption;
			storeCaption.alignment= UnityEngine.TextAnchor.MiddleCenter;
			storeCaption.SetDirty();
		}

		// Compares the caption region's current height with the height the font needs when the
		// text wraps at the region's width.
		int width = (int)(storeCaption.region.right.mAbsolute - storeCaption.region.left.mAbsolute);
		int height = (int)(storeCaption.region.bottom.mAbsolute - storeCaption.region.top.mAbsolute);
		int calcHeight = (int)storeCaption.font.GetHeight(caption, width);

		int addHeight = 0;

		if (calcHeight != height) {
			// Bottoms move by the difference, so the bubble grows or shrinks: a region 40 high
			// whose text needs 64 moves the caption and player bubble bottoms down by 24 and the
			// NPC pointer by 24 on y. addHeight is 0, so it leaves bottomValue unchanged.
			int bottomValue = calcHeight - height - addHeight;

			storeCaption.region.SetBottom(0, storeCaption.region.bottom.mAbsolute + bottomValue);

			PlayerPointer.region.SetBottom(0, PlayerPointer.region.bottom.mAbsolute + bottomValue);

			NPCPointer.position = new Vector2(NPCPointer.position.x, NPCPointer.position.y + bottomValue);
			// The NPC panel's bottom is then set to its top plus the pointer's bottom, read after
			// the pointer has moved.
			NPCPanel.region.SetBottom(0, NPCPanel.region.top.mAbsolute + NPCPointer.region.bottom.mAbsolute);
		}
	}

	/// <summary>
	/// Assigns fixed layer numbers to the store widgets and shows the paging controls only when the
	/// products span more than one page of nine.
	/// </summary>
	public void SetVisible() {

		mStoreCaption.layer = 100;

		mCloseBtn.layer = 105;

		mLockMainReplace.layer = 105;

		mPreviewItemCard.picture.layer = 101;
		mPreviewItemCard.header.layer = 101;
		mPreviewItemCard.description.layer = 101;
		mPreviewItemCard.amount.layer = 101;

		mBuyBtn.layer = 100;
		mBuyText.layer = 101;
		mBuyImage.layer = 101;

			if (mItemProducts.Count > 9) {
			mPaginationLeft.visible = true;
			mPaginationRight.visible = true;
			mLeftButton.visible = true;
			mRightButton.visible = true;
			mPage.visible = true;

			mPaginationLeft.layer = 101;
			mPaginationRight.layer = 101;
			mLeftButton.layer = 102;
			mRightButton.layer = 102;
			mPage.layer = 102;
		} else {
			mPaginationLeft.visible = false;
			mPaginationRight.visible = false;
			mLeftButton.visible = false;
			mRightButton.visible = false;
			mPage.visible = false;
		}


		// Sets layers only for cards that exist, up to nine.
		for (int i = 0; i < USNPCStoreManager.Instance.itemGameObjects.Count && i < 9; i++) {
			USNPCStoreManager.Instance.itemGameObjects[i].picture.layer = 100;
			mLockSkinReplace[i].layer = 104;
		}
		// Page label: with 20 products and mScrollIndex 3 it reads "2 of 3".
		mPage.text = (mScrollIndex/3+1) + " of " + Mathf.Ceil(mItemProducts.Count/9.0f);
		mPage.SetDirty();
	}

	/// <summary>
	/// Steps back one page, three rows, and rebuilds the cards; on the first page nothing is
	/// rebuilt, but the label is still rewritten.
	/// </summary>
	public void ScrollLeft()
	{
		if(mScrollIndex>0)
		{
			mScrollIndex-=3;
			FillItemInfo(mItemProducts);
		}
		mPage.text = (mScrollIndex/3+1) + " of " + Mathf.Ceil(mItemProducts.Count/9.0f);
		mPage.SetDirty();

		
	}

	public void ScrollRight()
	{
			// Advances only when the next page would hold a product: with 10 products and index 0,
			// 9 < 10 holds, so the index becomes 3 and the page shows product 9 alone.
			if (mScrollIndex * 3 + 9  < mItemProducts.Count) {
			mScrollIndex += 3;
			FillItemInfo(mItemProducts);
		}
		mPage.text = (mScrollIndex/3+1) + " of " + Mathf.Ceil(mItemProducts.Count/9.0f);
		mPage.SetDirty();
	}

	/// <summary>
	/// Builds slot pId's card in mItemCard, which FillItemInfo must already have pointed at that
	/// slot's picture and a new cardInfo. Sets the small image, shows the level-specific lock
	/// overlay when locked, and returns the tooltip through toolTipMsg; the level rule and the
	/// lock-before-money order match FillPreviewItemInfo.
	/// </summary>
	void SetItemTextAndTexture(int pId, ref string toolTipMsg) {
		UISkin skinTemp = new UISkin();
		skinTemp.name = mDisplayItemProducts[pId / 3][pId % 3].Name;
			skinTemp.texture = mDisplayItemProducts[pId / 3][pId % 3].Image2D;
		UIFace faceTemp = new UIFace();
		faceTemp.name = "smallItemImage";
		faceTemp.position = new Vector2(0, 0);
			faceTemp.size = new Vector2(mDisplayItemProducts[pId / 3][pId % 3].Image2D.width, mDisplayItemProducts[pId / 3][pId % 3].Image2D.height);
		skinTemp.faces = new System.Collections.Generic.List<UIFace>();
		skinTemp.faces.Add(faceTemp);

		mItemCard.picture.Set(skinTemp, "smallItemImage");
		mItemCard.picture.SetDirty();

			if (mDisplayItemProducts[pId / 3][pId % 3].IsLocked) {

				int level = mDisplayItemProducts[pId / 3][pId % 3].RequiredLevel;
			int highestLevel = 0;

			if (USNPCStoreManager.Instance.relationshipLevels != null) {
				foreach (GSFNpcRelationshipLevel l in USNPCStoreManager.Instance.relationshipLevels) {
						if (level >= l.level && highestLevel < l.level)
						highestLevel = l.level;
				}
			}
			if (highestLevel < 1 || highestLevel >= 21)
				highestLevel = 1;

					// Face name is "Locks" plus the level, such as "Locks5" for level 5;
					// FillPreviewItemInfo later copies this overlay's face for the preview.
					mLockSkinReplace[pId].Set(mLockSkin, "Locks" + highestLevel);
			mLockSkinReplace[pId].SetDirty();
			mLockSkinReplace[pId].visible= true;

			string strTItemLocked = USNPCStoreManager.strTItemLocked.Clone() as string;
			strTItemLocked = strTItemLocked.Replace("%1", highestLevel.ToString());

				toolTipMsg = strTItemLocked;
		} else if ((mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "Coinz" && USNPCStoreManager.Instance.playerNormalMoney < mDisplayItemProducts[pId / 3][pId % 3].Price) ||
				(mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints" && USNPCStoreManager.Instance.playerRealMoney < mDisplayItemProducts[pId / 3][pId % 3].Price)) {
			mLockSkinReplace[pId].visible = false;
				toolTipMsg = USNPCStoreManager.strTItemNoMoney;
		} else {
			mLockSkinReplace[pId].visible = false;
				toolTipMsg = USNPCStoreManager.strTItemUnlocked;
		}

		// Must run after mItemCard.cardInfo is set, and FillItemInfo reads the resulting flag
		// right after this method returns to choose the G or AW slot button.
		CheckMoneyAndSetItem(pId);
	}

	/// <summary>
	/// Marks the card held in mItemCard as real-money when the product's currency is ePoints; pId
	/// selects only the product, not the card.
	/// </summary>
	public void CheckMoneyAndSetItem(int pId) {
			if (mDisplayItemProducts[pId / 3][pId % 3].FkCurrency.Name == "ePoints")
			mItemCard.cardInfo.GetComponent<ItemDataInfo>().SetIsRealMoney(true);
		else
			mItemCard.cardInfo.GetComponent<ItemDataInfo>().SetIsRealMoney(false);
	}

	/// <summary>
	/// Rebuilds the grid and the preview of the current item without a new selection caption, then
	/// always shows a random buy line and the "BuyItem" animation, even when no products were
	/// loaded.
	/// </summary>
	public void RefreshItemInfo() {
		if (mItemProducts != null) {
			FillItemInfo(mItemProducts);
			FillPreviewItemInfo(USNPCStoreManager.Instance.currentItemID, false);
		}

		List<string> buyCaption = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.buyCaption;

		string strTempCaption = buyCaption[UnityEngine.Random.Range(0, buyCaption.Count)].Clone() as string;

		SetCaption(strTempCaption);

		NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("BuyItem");
	}

	/// <summary>
	/// Resets to the first page and destroys only the last built card's GameObject; the other
	/// cards' GameObjects are destroyed by the next DestroyItemCards.
	/// </summary>
	public void Close() {
		mScrollIndex = 0;
		Object.DestroyImmediate(mItemCard.cardInfo);
	}

	/// <summary>
	/// Order matters: old cards are destroyed first, then the new list is stored, filtered and
	/// paged, so SetScrollerIcons and the loops below see the filtered count and the current page.
	/// </summary>
	public void FillItemInfo(List<ShopProductItem> pShopProducts) {
		DestroyItemCards();

		mItemProducts = pShopProducts;

            
		SetupDisplayItems();

            SetScrollerIcons();

            // Runs over the filled cells of the current page only, each getting its own card.
            for (int s = 0; s < mItemDisplayCount; s++) {

			// Uses the page-local index s; SetItemTextAndTexture and SetProductItemInfo below
			// both read the items of the current page.
			if (s < 9) {
				mItemCard.picture = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Items").FindWidget("Item " + (s + 1) + " Goes Here") as UISubPicture;
				// Each filled slot gets a fresh GameObject holding its ItemDataInfo;
				// DestroyItemCards or Close destroys it later.
				mItemCard.cardInfo = new GameObject("cardInfo");
				mItemCard.cardInfo.AddComponent<ItemDataInfo>();
				mItemCard.picture.enabled = true;
				mItemCard.picture.visible = true;

				UIWidget smallItemInteractionWidget = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (s + 1));
				smallItemInteractionWidget.enabled = true;
				smallItemInteractionWidget.visible = true;

				    string msg = string.Empty;
				SetItemTextAndTexture(s, ref msg);
                
				// The currency flag set by SetItemTextAndTexture chooses which slot button shows,
				// and that button gets the tooltip from the same call.
				if (mItemCard.cardInfo.GetComponent<ItemDataInfo>().GetIsRealMoney()) {
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("AW Slot " + (s + 1)) as UIButton).visible = false;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Slot " + (s + 1)) as UIButton).visible = true;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Slot " + (s + 1)) as UIButton).tooltip = msg;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Slot " + (s + 1)) as UIButton).SetDirty();
				} else {
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Slot " + (s + 1)) as UIButton).visible = false;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("AW Slot " + (s + 1)) as UIButton).visible = true;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("AW Slot " + (s + 1)) as UIButton).tooltip = msg;
					(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("AW Slot " + (s + 1)) as UIButton).SetDirty();
				}
			}

			// Stores a copy of the struct, so reassigning mItemCard in the next iteration keeps
			// this entry intact; SetProductItemInfo then receives the product and its page slot.
			USNPCStoreManager.Instance.itemGameObjects.Add(mItemCard);
                mItemCard.cardInfo.GetComponent<ItemDataInfo>().SetProductItemInfo(mDisplayItemProducts[s / 3][s % 3], s);
		}

		// Hides every slot past the filled count: its picture, slot widget, both currency buttons
		// and its lock under "Locks".
		for (int m = mItemDisplayCount; m < 9; m++) {
			mItemCard.picture = USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Items").FindWidget("Item " + (m + 1) + " Goes Here") as UISubPicture;
			mItemCard.picture.enabled = false;
			mItemCard.picture.visible = false;

			mItemCardBtns.Add(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Slot " + (m + 1)));
			// The lists keep growing between calls, so the entry just added is the last one.
			mItemCardBtns[mItemCardBtns.Count - 1].enabled = false;
			mItemCardBtns[mItemCardBtns.Count - 1].visible = false;

			(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("G Slot " + (m + 1)) as UIButton).visible = false;
			(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("AW Slot " + (m + 1)) as UIButton).visible = false;

			mLocksBtns.Add(USNPCStoreManager.Instance.NPCStoreWidget.FindWidget("Locks").FindWidget("Lock " + (m + 1)) as UISubPicture);
			mLocksBtns[mLocksBtns.Count - 1].enabled = false;
			mLocksBtns[mLocksBtns.Count - 1].visible = false;
		}
	}


}
