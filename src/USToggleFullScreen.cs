/*
 * Toggles full screen on click and reacts to resize notifications. After "ResizeDone", if the
 * intro avatar rotator exists, it deactivates the rotator's object and waits for "DoneDestroyBlur"
 * to reactivate it and restart its blur. mActive blocks a second resize until that round trip
 * finishes. In builds outside the editor and web player, it also copies the screen's actual
 * fullscreen state into the game options when that differs from ResolutionManager's value.
 */
using UnityEngine;

public class USToggleFullScreen : UIScript
{
    /// <summary>
    /// Set by DoneResize and cleared by Resize.
    /// </summary>
    private bool mResize = false;
    /// <summary>
    /// False from Resize until DoneDestroyBlur, so no second resize starts in the meantime.
    /// </summary>
    private bool mActive = true;
    private bool mPrevMaximized = false;
    private GameObject rotator;

    public USToggleFullScreen()
	{
	}
	
	public override void OnInit()
	{
		NotificationService<bool>.AddListener("ResizeDone", DoneResize);
	
	}
	
    public override void OnDestroy() 
	{
		NotificationService<bool>.RemoveListener("ResizeDone", DoneResize);
	}

    public override void OnUpdate(bool dimensionsChanged)
    {
        // Nothing runs before login is ready; a pending resize waits until then.
        if (!GameSettings.isLoginReady)
        {
            return;
        }

        if (mActive && mResize)
        {
            Resize();
        }
        else if (!Application.isEditor && !Application.isWebPlayer)
        {
            bool isMaximized = false;

            if (Screen.fullScreen != ResolutionManager.Instance.isFullScreen)
            {
                OptionsLoader.Options.GameOptions gameOptions = OptionsLoader.Instance.options.AllGameOptions;
                if(gameOptions != null)
                {
                    // Stored as 1 for fullscreen and 0 for windowed.
                    gameOptions.isFullScreen = Screen.fullScreen ? 1 : 0;
                }
            }
            else if (isMaximized && isMaximized != mPrevMaximized && mActive)
            {
                Resize();
            }
            mPrevMaximized = isMaximized;
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		ResolutionManager.Instance.ToggleFullScreen();
	}
	
	private void DoneResize(bool done)
	{
		// Without an intro avatar rotator in the scene, the notification is ignored and no resize
		// is queued.
		if (UnityEngine.GameObject.FindObjectOfType(typeof(IntroAvatarRotator)) == null)
		{
			return;
		}

        mResize = true;
    }

    private void Resize()
    {
        if (UnityEngine.GameObject.FindObjectOfType(typeof(IntroAvatarRotator)) == null)
        {
            return;
        }

        mResize = false;
        mActive = false;

        // The listener is added before the rotator is deactivated and removed inside its own
        // callback, so it handles only one notification per resize.
        NotificationService<bool>.AddListener("DoneDestroyBlur", DoneDestroyBlur);
        rotator = IntroAvatarRotator.Instance.gameObject;
        rotator.active = false;
    }

    private void DoneDestroyBlur(bool done)
    {
        NotificationService<bool>.RemoveListener("DoneDestroyBlur", DoneDestroyBlur);
        rotator.active = true;
        rotator.GetComponent<IntroAvatarRotator>().startBlur = true;
		mActive = true;
    }
}
