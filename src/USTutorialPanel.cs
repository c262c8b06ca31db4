/*
 * Three UI scripts for a tutorial slide panel. USTutorialPanel pages through slide textures whose
 * path is built from a folder, a prefix and a two-digit index, and wires Back, Next and Exit
 * through event handler scripts it attaches on its first post-init. USShowOnLastPage sits on a
 * widget inside that panel's frame and shows it once the panel reaches its last slide.
 * USRotateSubPicture swings a rotated sub-picture back and forth between two offsets from its
 * starting rotation. The panel's OnUpdate reacts to its own visibility changing, so hiding a shown
 * panel, as Exit does, leads to the widget destroying itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The owner must be a UISubPictureRotated, and OnInit must run before Oscillate, because both rely
/// on mOwner and on the rotation captured at init.
/// </summary>
public class USRotateSubPicture : UIScript
{
    #region Private Members
    private UISubPictureRotated mOwner;
    private bool mTweening;

    private float mOrigPos;
    private float mStart;
    private float mEnd;
    private float mRotationInterval = 1;
    #endregion

    #region Public Methods
    /// <summary>
    /// Both offsets are measured from the rotation captured at init, not from the current one. The
    /// sign of rotationInterval picks the first direction. If the rotation is already at or past
    /// mEnd in that direction, the next update snaps it to mEnd and reverses.
    /// </summary>
    public void Oscillate(float startOffset, float endOffset, float rotationInterval, Vector3 pivotOffset)
    {
        mStart = mOrigPos + startOffset;
        mEnd = mOrigPos + endOffset;
        mRotationInterval = rotationInterval;
        mOwner.centerOffset = pivotOffset;
        StartMovement();
    }
    #endregion

	#region UIScript Overrides
    public override void OnInit()
    {
        mOwner = owner as UISubPictureRotated;
        mOrigPos = mOwner.rotation;
    }

    /// <summary>
    /// Puts the picture back at the rotation it had when the script started.
    /// </summary>
    public override void OnDestroy()
    {
        mOwner.rotation = mOrigPos;
    }
	#endregion

    #region Private Methods
    private void StartMovement()
    {
        mTweening = true;
    }
	#endregion
	
	#region UIScript Overrides
	public override void OnUpdate(bool dimensionsChanged)
    {
        if (mTweening)
        {
            // Each update adds a fixed step with no use of frame time, so the swing speed follows
            // the frame rate. For example, with a start rotation of 0, offsets -10 and 10 and a
            // step of 2, the rotation climbs to 10, snaps there, and then steps by -2 toward -10.
            mOwner.rotation += mRotationInterval;
            // The direction reverses once the steps reach or pass mEnd.
            if (mRotationInterval > 0 ? mOwner.rotation >= mEnd : mOwner.rotation <= mEnd)
            {
                mOwner.rotation = mEnd;
                float temp = mStart;
                mStart = mEnd;
                mEnd = temp;
                mRotationInterval *= -1;
                StartMovement();
            }
        }
    }
	#endregion
}

public class USShowOnLastPage : USFrameAwareScript
{
    #region Private Members
    private UIWidget mOwner;
    private USTutorialPanel mTutorialPanel;
    #endregion

    /// <summary>
    /// Needs a USTutorialPanel on the parent frame. Without one it logs a warning and destroys
    /// itself; with one it starts hidden.
    /// </summary>
    public override void OnInit()
    {
        mOwner = owner;
        mTutorialPanel = parentFrame.GetScript<USTutorialPanel>();
        if (mTutorialPanel != null)
        {
            mOwner.visible = false;
        }
        else
        {
            Debug.LogWarning("Script USTutorialPanel should be attached to parent frame");
            DestroySelf();
        }
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // TextureIndex is clamped to the slide count, so this equality holds on the last slide.
        // Nothing hides the widget again after that.
        if (mTutorialPanel.TextureIndex == mTutorialPanel.maxSlideNumber)
        {
            mOwner.visible = true;
        }
    }
}

class USTutorialPanel : UIScript
{
    #region Private Members
    private UIButton mButtonForword;
    private UIButton mButtonBackword;
    private UIButton mExitButton;
    private UIPicture mSlide;
    private UITextArea mPageIndicator;
	private UIWidget mGuide;

    private int mTextureIndex;
    private int mMaXSlideNumber = 0;
	/// <summary>
	/// Counts post-init runs so the widget lookups and handler wiring happen only once.
	/// </summary>
	private int inittimes;

    private string mSlidePrefix;

    private bool mIsVisible = false;

    public string mCurrentTexturePath;

    /// <summary>
    /// Holds the paths the texture loader reported, so OnExit can release them.
    /// </summary>
    private List<string> mTextureU3DPaths = new List<string> ();
    #endregion

    #region Public Accessors
    public int maxSlideNumber
    {
        get 
        { 
            return mMaXSlideNumber; 
        }
    }

    public int TextureIndex
    {
        get
        {
            return mTextureIndex;
        }
        // Clamps the value to 1 and then to the slide count, and loads that slide. With a count of
        // 5 and prefix "Intro", setting 3 loads "UI/Skins/Intro_03.png" and shows "3/5". With a
        // count of 0 the index ends at 0.
        set
        {
            mTextureIndex = value;
            if (mTextureIndex < 1) 
            {
                mTextureIndex = 1;
            }
            if (mTextureIndex > mMaXSlideNumber) 
            {
                mTextureIndex = mMaXSlideNumber;
            }
            // The "00" format pads to two digits, so 3 becomes "03".
            string temp = String.Format("{0:00}", mTextureIndex);
            mSlide.LoadTexture(mCurrentTexturePath + mSlidePrefix + "_" + temp + ".png", OnTutorialTexturesLoaded, null);
            mPageIndicator.text = mTextureIndex.ToString() + "/" + mMaXSlideNumber.ToString();
            mSlide.SetDirty();
        }
    }
    #endregion

    #region Private Methods
    private void OnTutorialTexturesLoaded(object parent, Texture2D texture2d, string path)
    {
        if (!mTextureU3DPaths.Contains(path))
        {
            mTextureU3DPaths.Add(path);
        }
    }
    #endregion

    #region UIScript Overrides
    public override void OnInit()
    {
        base.OnInit();
        mCurrentTexturePath = "UI/Skins/";
        mTextureIndex = 0;
    }

    public override void OnPostInit(UIWidget widget)
    {
		if( inittimes==0 )
		{
            ChatManager.Instance.ShowChat(false);
			mGuide = owner.FindWidget("Announcements",true);
	        mButtonBackword = owner.FindWidget("Back",true) as UIButton;
	        mButtonForword = owner.FindWidget("Next",true) as UIButton;
	        mExitButton = owner.FindWidget("Exit Button",true) as UIButton;
	        mPageIndicator = owner.FindWidget("Generic",true) as UITextArea;
	        mSlide = owner.FindWidget("pic",true) as UIPicture;
			
			// Must come after mSlide and mPageIndicator are found, because the setter uses both.
			TextureIndex = 1;
			
			inittimes ++;
			
            USEventHandler<string> exitHandler = new USEventHandler<string>();
            exitHandler.mEventArgs = new ScriptEventArgs<string>("thisisexitbutton");
            mExitButton.AddExistingScript(exitHandler);
            exitHandler.Init(mExitButton);
            exitHandler.ClickEvent += OnExit;

            USEventHandler<string> backHandler = new USEventHandler<string>();
            backHandler.mEventArgs = new ScriptEventArgs<string>("thisisbackwardbutton");
            mButtonBackword.AddExistingScript(backHandler);
			mButtonBackword.SetState(UIButton.State.Enabled, false);
            backHandler.Init(mButtonBackword);
			
			
            backHandler.ClickEvent += OnPrev;

            USEventHandler<string> forwardHandler = new USEventHandler<string>();
            forwardHandler.mEventArgs = new ScriptEventArgs<string>("thisisforwardbutton");
            mButtonForword.AddExistingScript(forwardHandler);
            forwardHandler.Init(mButtonForword);
            forwardHandler.ClickEvent += OnNext;

            NotificationService<AutoFade>.AddListener("AutoFadeEvent", HandleFadeComplete);

            // While the panel may not be shown yet, it stays hidden until the
            // "loginAnimationIsLoaded" notification shows it. That handler then removes itself.
            if (!TutorialManager.Instance.IsAllowToShowPanel)
            {
                NotificationService<string>.AddListener("loginAnimationIsLoaded", EnterBuildingResponse);
                owner.visible = false;
            }
            else
            {
                owner.visible = true;
            }

            RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.BI, RuleEngineEventManager.BIElements.HelpGuide);
					
            // Puts the panel at front-frame index 0, the same index OnExit removes.
            if (USTutorialInterface.autoDisplay)
            {
                UIManager.Instance.InsertFrontFrameAt(owner as UIFrame, 0);
            }
		}
    }

    private void OnNext(object sender, EventArgs arg)
    {
        // The increment goes through the clamping setter, so pressing Next on the last slide
        // reloads that slide. The button states are then computed from the clamped index.
        TextureIndex++;
		mButtonBackword.SetState(UIButton.State.Enabled, TextureIndex > 1);
		mButtonForword.SetState(UIButton.State.Enabled, TextureIndex < mMaXSlideNumber);
    }

    private void OnPrev(object sender, EventArgs arg)
    {
        TextureIndex--;
		mButtonBackword.SetState(UIButton.State.Enabled, TextureIndex > 1);
		mButtonForword.SetState(UIButton.State.Enabled, TextureIndex < mMaXSlideNumber);
    }

    private void OnExit(object sender, EventArgs arg)
    {
        ChatManager.Instance.ShowChat(true);
        // Unloads every slide by its built path, from 1 up to the count. After that, any paths the
        // loader recorded are released conditionally.
        for(int i = 1; i <= mMaXSlideNumber; i++)
        {
            string temp = String.Format("{0:00}",i);
            DownloadManager.Instance.Unload(mCurrentTexturePath + mSlidePrefix + "_" + temp  + ".png", true, true);
        }

        foreach (string url in mTextureU3DPaths)
        {
            DownloadManager.Instance.ConditionalUnload(url);
        }
        mTextureU3DPaths.Clear();

        UIManager.Instance.RemoveFrontFrameAt(0);
        // Hiding the panel here is what makes OnUpdate see a visibility change and destroy the
        // widget.
        owner.visible = false;
        NotificationService<AutoFade>.RemoveListener("AutoFadeEvent", HandleFadeComplete);
    }

    private void EnterBuildingResponse(string message)
    {
        owner.visible = true;
        NotificationService<string>.RemoveListener("loginAnimationIsLoaded", EnterBuildingResponse);
    }

	private void HandleFadeComplete(AutoFade autoFade)
	{
		// A finished fade hides the announcements widget found in post-init.
		mGuide.visible = false;
	}

    public override void OnSerializeFrom(TreeNode node)
    {
        // Each serialized node carries one tag, and the base class also receives every node.
        if (node.TagIs("SlidesNumber"))
        {
            mMaXSlideNumber = node.AsInt();
        }
        else if (node.TagIs("SlidesPrefix"))
        {
            mSlidePrefix = node.AsString();
        }
        base.OnSerializeFrom(node);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);

        // Acts only when visibility has changed since the last update. On hide, it closes the
        // options menus if any of the listed menus is open, tells the HUD, and destroys the panel.
        // On show, it unloads unused resources.
        if (mIsVisible != owner.visible)
        {
            mIsVisible = owner.visible;
            if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.GameSettings | 
				HUDManager.MenuState.Logout | HUDManager.MenuState.Options | HUDManager.MenuState.OutsideLink | HUDManager.MenuState.ExitMessage) 
				&& !mIsVisible)
            {
                HUDManager.Instance.ToggleOptions(false);
            }
            HUDManager.Instance.ToggleTutorialPanelHUD(mIsVisible);

            if (!mIsVisible)
            {
                owner.DestroySelf();
            }
            else
            {
                DownloadManager.Instance.UnloadUnusedResources();
            }
        }
    }
    #endregion
}
