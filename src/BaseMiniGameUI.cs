/*
 * Loads a mini game's UI layout asset and builds its widgets once the asynchronous load calls
 * back. It locates the root widget and skin, shows the instructions panel, and then polls each
 * "FrameUpdate" notification until the skin is available. At that point it runs OnInit and posts
 * "MiniGameLogicTransition". The instructions hide on the first click registered at
 * HELP_CLICK_PRIORITY, or once mInstructionsLifeTime counts down to zero in OnUpdate. Subclasses
 * override OnInit and the game event hooks: OnRestartGame covers the screen with a black overlay,
 * and OnUnload releases the widgets, skins, overlay, player object and click handler.
 */
using UnityEngine;

/// <summary>
/// This is the base class of mini game UI. Every new mini game needs to be 
/// derived from this class
/// 
/// e.g. public class new_gamename BaseMiniGameUI {...}
/// </summary>
public abstract class BaseMiniGameUI
{
	/// <summary>
	/// The click handler is added and removed under this same priority key, so every RemoveOnClick
	/// call must use this value.
	/// </summary>
	private const int HELP_CLICK_PRIORITY = 1255;

	/// <summary>
	/// Seconds left before the instructions hide on their own; OnUpdate counts down only while this
	/// is positive.
	/// </summary>
	protected float mInstructionsLifeTime = 8.0f;

	protected UIWidget rootWidget = null;
	private readonly string LAYOUT_NAME;
	private readonly string SKIN_NAME;
	private readonly string ROOT_NAME;
	private readonly string PLAYER_NAME;

	private Texture2D mBlackTexture;
	private UIFrame mBlackPanel;
	protected GameObject mPlayer;

	public abstract void ShowAll(bool visible);

	// layout: json with UIインタフェイス
	// skin: skin of the layout
	// rootname: root object name of the layout
    public BaseMiniGameUI(string layoutName, string skinName, string rootNameOfLayout, string playerName)
    {   
		// Empty or whitespace-only names are only logged; the fields are still set and the load is
		// still requested. playerName is not checked.
		if (layoutName.Trim().Length <= 0 ||
			skinName.Trim().Length <= 0 ||
			rootNameOfLayout.Trim().Length <= 0)
		{
			Debug.LogError("ERROR BaseMiniGameUI => You missed info");
		}
		
		LAYOUT_NAME = layoutName;
		SKIN_NAME = skinName;
		ROOT_NAME = rootNameOfLayout;
		PLAYER_NAME = playerName;

		// Load Asset信息
		DownloadManager.LoadAsset(LAYOUT_NAME, new DownloadManager.LoadAssetCallback(OnLayoutLoaded), typeof(TreeNode), null, false);
    }

	/// <summary>
	/// Becomes true once OnLayoutLoaded finds the root widget, and false again after OnUnload.
	/// </summary>
	public bool isUILoaded
	{
		get {return (rootWidget != null); }
	}

	/// <summary>
	/// A null asset, a missing root widget or a missing skin each log and return before the
	/// FrameUpdate listener is added, so OnInit never runs and the start transition is never
	/// posted.
	/// </summary>
	private void OnLayoutLoaded(string path, object treeNode, object param)
	{
		if (treeNode == null)
		{
			Debug.LogError("ERROR OnLayoutLoaded => treeNode is null=>"+path);
			return;
		}
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		rootWidget = UIManager.Instance.root.FindWidget(ROOT_NAME);
		// Check if we could get rootwidget successfully
		if (rootWidget == null)
		{
			Debug.LogError("ERROR OnLayoutLoaded =>" + ROOT_NAME + " is not found");
			return;
		}
		
		UISkin skin = UIManager.Instance.GetSkin(SKIN_NAME, false);
		
		if (skin == null)
		{
			Debug.LogError("ERROR OnLayoutLoaded => " + SKIN_NAME + " is not found");
			return;
		}
		
		// If a widget with this name exists, the game UI is reparented under it; otherwise it
		// stays where the layout placed it.
		UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
		if (jobFrame != null)
		{
			rootWidget.parent = jobFrame;
		}
		
		ShowInstructions();

		//Initialize the game
		NotificationService<float>.AddListener("FrameUpdate", LoadingTexture);
	}
	
	/// <summary>
	/// Runs on every FrameUpdate and returns while the skin is unavailable. The listener is removed
	/// before OnInit, so a failing init logs once and is not retried.
	/// </summary>
	private void LoadingTexture(float param)
	{
		if (UIManager.Instance.GetSkin(SKIN_NAME, false) == null)
			return;
		
		NotificationService<float>.RemoveListener("FrameUpdate", LoadingTexture);
		
		if (!OnInit())
		{
			Debug.LogError("ERROR! OnInit()");
			return;
		}

		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPostMiniGameStart");
	}

	/// <summary>
	/// The handler unregisters itself first, so it acts on only one click.
	/// </summary>
	private bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		Mouse.Instance.RemoveOnClick(HELP_CLICK_PRIORITY);

		if (rootWidget == null)
			return true;

		UIWidget instructions = rootWidget.FindWidget("Instructions");
		if (instructions != null)
		{
			instructions.visible = false;
		}		
		
		return true;
	}
	
	/// <summary>
	/// The skins are removed only if the root widget existed, which means only after a successful
	/// layout load.
	/// </summary>
	public virtual void OnUnload()
	{
		if (rootWidget != null)
		{		
			// make sure to hide it on load before moving on
			rootWidget.visible = false;
			rootWidget.enabled = false;
			rootWidget.DestroySelf();
			rootWidget = null;

			UIManager.Instance.RemoveSkin(SKIN_NAME);
			UIManager.Instance.RemoveSkin("UI/Skins/Panel_Glass_texture.txt");
		}
		
		if (mBlackPanel!=null)
		{
			mBlackPanel.DestroySelf();
			mBlackPanel=null;
		}

		Object.DestroyObject(mPlayer);
		Object.DestroyObject(mBlackTexture);
		Mouse.Instance.RemoveOnClick(HELP_CLICK_PRIORITY);
	}
	
	public void SetAlpha_BlackUI(float alpha)
	{
		if(null != mBlackTexture)
        {
			mBlackTexture.SetPixel(1,1,new Color(0,0,0,alpha));
			mBlackTexture.Apply();
        }
	}

	/// <summary>
	/// Any earlier panel and texture are destroyed first, so repeated restarts leave a single
	/// overlay. The panel is sized to the screen at creation time and brought to the front.
	/// </summary>
	private void FadeToBlack()
	{
		if (mBlackPanel != null)
		{
			mBlackPanel.DestroySelf();
			mBlackPanel = null;
		}
		if (mBlackTexture != null)
		{
			Object.DestroyObject(mBlackTexture);
			mBlackTexture = null;
		}
		mBlackPanel = UIManager.Instance.root.AddWidget<UIFrame>("BlackFrame");
		// Event handling None lets clicks reach widgets beneath the black overlay.
		mBlackPanel.eventHandling = (uint)UIFrame.EventHandling.None;
		UIPicture texture = mBlackPanel.AddWidget<UIPicture>("BlackPicture");
		// SetAlpha_BlackUI changes this same 1x1 texture and does nothing while it is null.
		mBlackTexture = new Texture2D(1,1, TextureFormat.RGBA32, false);
		mBlackTexture.SetPixel(0,0,Color.black);
		mBlackTexture.Apply();
		texture.texture= mBlackTexture;
		mBlackPanel.region.SetRect(0f, 0f, Screen.width, Screen.height);
		mBlackPanel.visible = true;
		mBlackPanel.BringToFront();
	}
	
	private void ShowInstructions()
	{
		if (rootWidget == null)
			return;

		UIWidget instructions = rootWidget.FindWidget("Instructions");
		if (instructions == null)
			return;

		UITextArea bodyText = instructions.FindWidget("Body") as UITextArea;
		if (bodyText != null)
		{
			bodyText.text = MiniGameManager.Instance.GetGameInfo();
			bodyText.visible = true;
		}
		instructions.visible = true;

		// The timer restarts each time the instructions are shown, including the second call made
		// from the base OnInit.
		mInstructionsLifeTime = 8.0f;
		Mouse.Instance.AddOnClick(HELP_CLICK_PRIORITY, OnMouseClick);
	}

	// disable fishing rod
	protected bool DisableFishingRod()
	{
		// found
		if (mPlayer != null)
		{
			// all objects
			AvatarSlot []slots = mPlayer.GetComponentsInChildren<AvatarSlot>(true);

			// all of them
			foreach (AvatarSlot item in slots)
			{
				// right hand slot
				if (item.category == ItemType.RightHand)
				{
					// check if fishing rod tip script is attached to it
					if (item.gameObject.GetComponent<FishingRodTip>() != null)
					{
						// hide it
						item.gameObject.SetActiveRecursively(false);

						// done
						return true;
					}
				}
			}
		}

		return false;
	}

	protected void PlayAudioClip(string clipName, AudioSource aus, bool loop)
	{
		AudioClip clip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip(clipName);
		SoundManager.Instance.PlayOnDifferentAudioSource(clip, SoundManager.VolumeSource.Music, aus, loop);
	}

	// return false if vital component is missing and game must be terminated
	protected virtual bool OnInit()
	{
		// If no object has this name, mPlayer is null and DisableFishingRod returns false without
		// changes. An override that returns false makes LoadingTexture log and skip the start
		// transition.
		mPlayer = GameObject.Find(PLAYER_NAME);

		DisableFishingRod();
		ShowInstructions();

		return true;
	}
	
	/// <summary>
	/// For example, starting from 8.0 at 60 frames per second, the timer reaches zero after about
	/// 480 frames. The hide runs only once, because the value then stays non-positive until
	/// ShowInstructions resets it.
	/// </summary>
	public virtual void OnUpdate()
	{
		if (mInstructionsLifeTime > 0.0f)
		{
			mInstructionsLifeTime -= Time.deltaTime;
			if (mInstructionsLifeTime <= 0.0f)
			{
				if (rootWidget != null)
				{
					UIWidget instructions = rootWidget.FindWidget("Instructions");
					if (instructions != null)
					{
						instructions.visible = false;
					}
				}
				Mouse.Instance.RemoveOnClick(HELP_CLICK_PRIORITY);
			}
		}
	}

	public virtual void OnRestartGame()
	{
		FadeToBlack();
	}
	
	public virtual void OnWinGame()
	{
	}
	
	public virtual void OnEndGame()
	{
	}
}
