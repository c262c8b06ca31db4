/*
 * In free play mode, shows an advertising banner when the player presses on a locked outfit, and
 * marks locked outfit slots with a lock icon. Outside free play, OnInit removes the script; in
 * free play it hooks a global mouse-button callback. SerializeFrom stores the banner, and
 * OnPostSerialize starts the icon download whose callback builds the icon pictures. The banner
 * opens for outfit numbers above 1, for an enabled button named Chat, and for the lock icons
 * themselves, which are recognised by their skin name.
 */
using UnityEngine;

class USDressingAdvertizing : UIScript {
	public static string iconTextureName = "UI/Skins/Tier_Lock_icon.png";
		
	string mBanner;
	protected string mUrl = "http://www.toyshop.example";
	
	Texture2D mTexture = null;
	
	public override void OnInit()
	{
		if (!GameSettings.isFreePlayMode)
		{
			DestroySelf();
			return;
		}
		
		// Registered under the value 1000. OnDestroy removes it with a fresh delegate for the same
		// method, which compares equal to this one.
		Mouse.Instance.AddOnButton(1000, new Mouse.OnMouseButton(OnMouseButtonCallback));
		base.OnInit ();
	}
	
	public override void OnDestroy()
	{
		Mouse.Instance.RemoveOnButton(new Mouse.OnMouseButton(OnMouseButtonCallback));
		base.OnDestroy();
	}
	
	bool OnMouseButtonCallback(KeyCode key, Vector2 pos, bool isDown)
	{
		// Only presses are examined. Releases always pass through with false.
		if (!isDown)
			return false;

		if (!GameSettings.isFreePlayMode)
		{
			EventReceiver.TriggerEvent("RefreshOutfitIcons");
			return false;
		}
		
		if (BillboardAdvertizingUIManager.Instance.visible)
		{
			return false;
		}
		
		if (UIManager.Instance.widgetUnderMouse == null)
			return false;

		// Show advertizing if user clicks on the locked outfit.
		if (UIManager.Instance.widgetUnderMouse is UIButton)
		{
			UIButton btn = UIManager.Instance.widgetUnderMouse as UIButton;
			
			USOutfitChange changeOutfit = btn.GetScript<USOutfitChange>();			
			if (changeOutfit != null && changeOutfit.outfitNo > 1)
			{
				BillboardAdvertizingUIManager.Instance.Show(mBanner, "locked_outfit");
				return true;
			}

			// Prevent purchasing outfits locked using a different method
			if ( btn.name == "Chat" && btn.GetState( UIButton.State.Enabled ) )
			{
				BillboardAdvertizingUIManager.Instance.Show(mBanner, "locked_outfit");
				return true;;
			}
			
		}
		
		if (UIManager.Instance.widgetUnderMouse is UISubPicture)
		{
			UISubPicture subpic = UIManager.Instance.widgetUnderMouse as UISubPicture;
			
			// Matches the sub-pictures built in OnTierLockTextureLoaded, whose shared skin is
			// named iconTextureName.
			if (subpic.face != null && subpic.skin.name == iconTextureName)
			{
				BillboardAdvertizingUIManager.Instance.Show(mBanner, "locked_outfit");
				return true;;
			}

		}
			
		return false;
	}
	
	public override void SerializeFrom(TreeNode root)
	{		
		foreach (TreeNode child in root.children)
		{
			if (child.TagIs("URL"))
			{
				mUrl = child.AsString();
			}
			
			if (child.TagIs("Content"))
			{
			}
			
			if (child.TagIs("Banner"))
			{
				mBanner = child.value as string;
			}			
		}
		
		base.SerializeFrom(root);
	}
	
	public override void OnPostSerialize()
	{
		if (GameSettings.isFreePlayMode)
		{
			// Load up the lock icon texture
			DownloadManager.LoadAsset(iconTextureName, OnTierLockTextureLoaded, typeof(Texture2D));		
		}
		base.OnPostSerialize();
	}
	
	private void OnTierLockTextureLoaded(string path, object textureObj, object param)
	{
		if (textureObj == null)
			return;
		
		Texture2D tierLockTexture = textureObj as Texture2D;
		
		// Load locked clothing icon sub-picture
		UISkin iconSkin = new UISkin();
		iconSkin.texture = tierLockTexture;
		iconSkin.name = iconTextureName;

		// A single face spans the whole texture. Its name must match the SetFace call below.
		UIFace iconFace = new UIFace();
		iconFace.border = 0;
		iconFace.position = Vector2.zero;
		iconFace.size = new Vector2(tierLockTexture.width, tierLockTexture.height);
		iconFace.name = "Deafult";
		iconSkin.faces.Add(iconFace);
		
		// DressYouZing_Layout script will place the sub-pictures for the first outfit only.
		// Find the rest of the locked outfit UI.		
		string[] slots = 
			{
				"Slot Two", "Slot Three", "Slot Four", "Slot Five", "Slot Six"
		};
		
		UIWidget leftSide = owner.FindWidget("Left Side");
		
		foreach (string slot in slots)
		{
			UIButton slotBtn = owner.FindWidget(slot) as UIButton;
		
			if (slotBtn == null)
				continue;
			
			USOutfitChange changeOutfit = slotBtn.GetScript<USOutfitChange>();
		
			if (changeOutfit == null)
				continue;
		
			if (changeOutfit.outfitNo > 1)
			{
				// Each icon is added to the slot's parent rather than to the button, and is drawn
				// one layer above the button.
				UISubPicture iconPic = slotBtn.parent.AddWidget<UISubPicture>(slotBtn.name + " Free Play Icon");
				if (leftSide.FindWidget(slot) != null)
				{
					// Left-side slots get a smaller horizontal offset. A slot at (10, 5) there
					// gets its 64 by 64 icon at (13, 31).
					iconPic.relativeRect = new Rect(slotBtn.relativeRect.xMin + 3, slotBtn.relativeRect.yMin + 26, 64, 64);
				}
				else
				{
					iconPic.relativeRect = new Rect(slotBtn.relativeRect.xMin + 26, slotBtn.relativeRect.yMin + 20, 64, 64);
				}
				iconPic.skin = iconSkin;
				iconPic.SetFace("Deafult");
				iconPic.layer = slotBtn.layer + 1;
			}
		}		
	}

}
