/*
 * Extends a button with a hidden highlight sub-picture, a tween script attached once children
 * initialize, and a scene GameObject for each button kept under one shared parent object. The
 * highlight's skin loads through a callback using the background skin and face names, which
 * OnSerializeFrom may have replaced. Once loaded, the highlight sits one layer above the button,
 * ignores events and starts invisible at zero alpha. Drawing switches the image between the
 * suffix[1] and suffix[0] faces by the lowest state bit, and hover is ignored while that bit is
 * clear.
 */
using UnityEngine;
using System;

public class UiTweenButton : UIButton
{
	public UISubPicture foreGroundHighlight;
	
	protected bool mPopup = false;
	
	private GameObject mGameObject;
	
	public UiTweenButton()
	{
	}
	
	private static GameObject parentObj = null;
	public GameObject gameObject
	{
		get
		{
			// The shared parent is looked up by name first so buttons reuse one parent, and it is
			// created and kept across scene loads only when missing.
			if (parentObj == null)
			{
				parentObj = GameObject.Find("_Tween_Button_Parent");
			}
			
			if (parentObj == null)
			{
				parentObj = new GameObject("_Tween_Button_Parent");
				GameObject.DontDestroyOnLoad(parentObj);
			}
			
			// This object is created on first access, so OnDestroy makes one if none existed
			// before destroying it.
			if (mGameObject == null)
			{
				mGameObject = new GameObject("TweenButtonObject");
				mGameObject.transform.parent = parentObj.transform;
				GameObject.DontDestroyOnLoad(mGameObject);
			}
			
			return mGameObject;
		}
	}		
	
	/// <summary>
	/// Initialize the button's image.
	/// </summary>
	
	protected override void OnInit ()
	{
		base.OnInit();
		// The highlight is added to the parent rather than to this button, so it is a sibling.
		foreGroundHighlight = parent.AddWidget<UISubPicture>("foreground", false);

		// The callback may run after OnInit returns, so it checks that the highlight still exists.
		UIManager.Instance.GetSkin(mBackgroundSkin, true, delegate(UISkin skin)
		{
			if (foreGroundHighlight != null)
			{
				foreGroundHighlight.skin = skin;
				foreGroundHighlight.SetFace(mBackgroundFace, true);
				foreGroundHighlight.layer = layer + 1;				
				foreGroundHighlight.eventHandling = (uint)EventHandling.None; // Disable event handling for this subpicture.  
				foreGroundHighlight.alpha = 0f;
				foreGroundHighlight.SetDirty();
				foreGroundHighlight.visible = false;
			}
		});		
	}
	
	public override UIWidget FindWidget(Vector2 pos, bool onlyEventReceivers)
	{
		// With boundary checking, only hits on the image count, and any hit reports this button
		// rather than the image.
		if (useBoundaryCheck)
		{
			if (mImage.FindWidget(pos, onlyEventReceivers)!= null)
				return this;	
			else
				return null;
		}
		else
		{
			return base.FindWidget(pos, onlyEventReceivers);
		}
	}
	
	public override bool OnUpdate (bool dimensionsChanged)
	{
		if ( dimensionsChanged ) {
			// Keeps the sibling highlight matching this button's rectangle.
			foreGroundHighlight.relativeRect = relativeRect;			
		}
		
		return base.OnUpdate(dimensionsChanged);
	}
	
	public override bool OnHover (bool isOverWidget)
	{
		if ((mState & 1u) == 0)
			return false;
		
		return base.OnHover(isOverWidget);
	}
	
	public override void OnFill (int currentLayer, Texture tex, System.Collections.Generic.List<UIQueue.Vertex> verts)
	{
		// Only the pass for this button's layer and image texture draws; other passes add nothing.
		if ( layer == currentLayer && tex == mImage.texture ) {

			if ((mState & 1u) != 0)
			{
				// Highlighted
				mImage.SetFace(prefix + UIButton.suffix[1], false);
				mImage.OnFill(currentLayer, tex, verts);
			}
			else if ((mState & 1u) == 0)
			{
				// Normal
				mImage.SetFace(prefix + UIButton.suffix[0], false);
				mImage.OnFill(currentLayer, tex, verts);			
			}
		}
	}
	
	/// <summary>
	/// Reset the button's image.
	/// </summary>
	public void ResetAndSetState (uint state, bool value)
	{
		// Make sure the button's state is back where it started.
		OnHover(false);
		
		// Remove any lingering focus on this button
		UIManager.Instance.RemoveFocusFrom(this); 

		// Set the button's state
		SetState(state, value);
	}
	public void SetImageFace (string face, bool update)
	{
		mImage.SetFace(face, update);
	}
	public override bool OnSerializeFrom(TreeNode node)
	{
		if ( node.TagIs("scaleTo") )
		{
			scaleTo = node.AsVector3();
			return true;
		}
		else if ( node.TagIs("backgroundSkin") )
		{
			mBackgroundSkin = node.AsString();
			return true;
		}
		else if ( node.TagIs("backgroundFace") )
		{
			mBackgroundFace = node.AsString();
			return true;
		}
		else if ( node.TagIs("popup") )
		{
			// This branch has no early return, so the popup tag also reaches the base class.
			mPopup 		= node.AsBool();
		}
		else if ( node.TagIs("UseBoundaryCheck")) 
		{
			useBoundaryCheck = node.AsBool();
			// The image type switches only when an image already exists, and the new image is
			// placed at layer 0.
			if ( useBoundaryCheck && mImage != null ) {
				// switch UIImage to UIBoundaryCheckHelpSubPicture
				mImage = new UIBoundaryCheckHelpSubPicture();
				mImage.parent = this;
				mImage.SetLayer(0, false);
			}			
		}
		return base.OnSerializeFrom(node);
	}
	
	protected override void OnInitWithChildren ()
	{
		if (foreGroundHighlight != null)
		{
			foreGroundHighlight.relativeRect = relativeRect;		
			foreGroundHighlight.alpha = 0f;
			foreGroundHighlight.SetDirty();
		}
		
		// Moves this button to the second-to-last slot among its siblings. With 5 children,
		// removal leaves 4, so it is inserted at index 3 and the last sibling stays after it; with
		// no other children, the index clamps to 0.
		parent.children.Remove(this);
		int insertIndex = parent.children.Count - 1;
		insertIndex = Mathf.Clamp(insertIndex, 0, parent.children.Count);
		parent.children.Insert(insertIndex, this);
		
		// The tween script gets the popup flag before its OnInit runs.
		USTweenSubPicture tweenPic = new USTweenSubPicture();
		tweenPic.isPopup = mPopup;
		this.AddExistingScript(tweenPic);
		tweenPic.OnInit();
	}	
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		
		// Destroys this button's scene object after the base cleanup, while the shared parent
		// remains.
		GameObject.Destroy(gameObject);
	}
	
	// Private member fields
	private string	mBackgroundSkin = "UI/Skins/Main_Texture2.txt";
	private string  mBackgroundFace = "Icon Highlight";
	
	// Public member fields
	public Vector3 	scaleTo = new Vector3 (1.25f, 1.25f, 1.25f);
	public Vector3 	scaleFrom = new Vector3 ( 1.0f, 1.0f, 1.0f);
	
	private uint   savedState;
	private bool  savedValue;
	
	/// If set to true, UiTweenButton uses UIBoundaryCheckHelpSubPicture.
	/// Otherwise, UiTweenButton uses UIWidget::FindWidget().
	public bool useBoundaryCheck;
}
