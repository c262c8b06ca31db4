/*
 * Runs a matching micro-game: a row of icons scrolls, and the player presses the red button to
 * stop it when the middle icon matches a target icon. SetConfiguration reads a
 * MatchGameConfiguration, builds the icon lists and requests the layout. LayoutLoaded wires up the
 * widgets, builds the hit and miss markers, pads the icon list and calls Reset, which picks a
 * target, starts the grid and routes button presses to CheckWin. CheckWin calls OnHit or OnMiss,
 * which count the result, reveal a marker and Pause; OnUpdate then animates for one second before
 * it resumes, restarts, wins or loses. OnNixAction runs a timed effect and then reverses the
 * scroll direction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MatchGame : MicroGameBehaviour
{
    const string cLayoutName = "UI/Layouts/Task/MicroMatching_Layout.txt";
    
    
    public void SetConfiguration(IMicrogameConfiguration config)
    {
        MatchGameConfiguration c = config as MatchGameConfiguration;
        if (c == null)
            return;
             
        mAudioBGM = c.audio_bgm;
        // At least one hit is required, so 0 or a negative count becomes 1; InitHitMissIcons later
        // caps it at 5.
        mHitsRequired = (c.numHitsToWin < 1) ? 1 : c.numHitsToWin;
        // Negative values become 0; with 0 allowed errors, the first miss already loses.
        mErrorsAllowed = (c.numErrorsAllowed < 0) ? 0 : c.numErrorsAllowed;

        mInstruction = c.instruction;
               
        if (c.targetIcons != null && c.targetIcons.Count>0)
        {
            // With a static target list, Reset takes targets in order, indexed by the number of
            // hits so far; the first one is used until then.
            mTargetIconStatic = true;
            targets = new List<IconPair>();
            foreach (string t in c.targetIcons)
            {
                IconPair p = new IconPair(t, GetIconUrl(t));
                targets.Add(p);
            }
            targetIconName = targets[0].IconName;
        }

        if (c.iconSet != null)
        {
            images = new List<IconPair>();
            foreach (string t in c.iconSet)
            {                
                IconPair p = new IconPair(t, GetIconUrl(t));
                images.Add(p);
            }
        }
        //generate icons from pools here 
        else
        {
            images = new List<IconPair>();
            IconPair pair = GetRandomIcon();
            // Icons are drawn until GetRandomIcon returns an empty pair.
            while (!pair.IsEmpty)
            {                
                images.Add(pair);
                pair = GetRandomIcon();
            }

            // if it still contains nothing add a bunch of substitutes so it doesn't crash rest of the code.
            if (images.Count < 1)
            {
                // Fills numIcons (7) entries with the default icon and no URL.
                for (int i = 0; i < numIcons; i++)
                {
                  string icon = GetDefaultIconUrl();
                  images.Add(new IconPair(icon,null));
                }
            }
        }

        direction = c.direction;
        speed = c.speed;
        
        // If the layout is already in the UI, no load is requested, so LayoutLoaded is not called
        // from here.
        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroMatching_Layout");
        if (microgameWidget == null)
        {
            // The first configured layout is used when it has a non-empty URL; otherwise the fixed
            // layout path is used.
            if ((Layouts != null) && (Layouts.Count > 0) && (!String.IsNullOrEmpty(Layouts[0].fullUrl)))
            {
                DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode), null, true);
            }
            else
            {
                DownloadManager.LoadAsset(cLayoutName, LayoutLoaded, typeof(TreeNode), null, true);
            }
        }
    }

    List<String> mPaths = new List<string>();
    
    /// <summary>
    /// The paths are recorded so CleanUpUI can unload the target textures.
    /// </summary>
    private void TextureHandler(object container, Texture2D texture, string path)
    {        
        mPaths.Add(path);
    }

    string targetIconName;
    bool mTargetIconStatic = false;    
    List<IconPair> images;    
    List<IconPair> targets;
    
    MatchGameConfiguration.MovingDirection direction;

    UIWidget gridFrame;
    
    /// <summary>
    /// The minimum number of grid entries, used by CheckList and the default-icon fallback.
    /// </summary>
    int numIcons = 7;
    
    float speed = 1;
    float mStopTime;
    bool mIsPaused;
    bool mHitSuccess;
    bool mMiss;
    float mFlashStep;
    float mGlowStep;
    
    /// <summary>
    /// mFlashDirection is +1 or -1 during the hit flash; mFlashRange divides the steps computed in
    /// Awake.
    /// </summary>
    float mFlashDirection = 1.0f;
    float mFlashRange=5;
    float mMiddleIconIncreaseStep;
    /// <summary>
    /// The marker moves by this many units per frame while it rises and falls.
    /// </summary>
    float mMarkerIncreaseStep=0.5f;

    UIWidget mMarker;
    UnityEngine.Rect mMarkerOriginalRect;
    UISubPicture mGlowMarker;

    UISubPicture mGlowingSmall;
    UISubPicture mGlowingBig;
    UIButton mRedButton;
    UIPicture mConstantImage;
    USMatchGameGridScript mScript;
    UIPicture mMiddleIcon;

    protected List<UISubPicture> mMissImages = new List<UISubPicture>();
    protected List<UISubPicture> mHitImages = new List<UISubPicture>();

    bool mNixEffect = false;
    float mNixEffectTime = 0;
    float mNixEffectDuration = 3;

    private void Awake()
    {
        winMessage = "WinMatchGame";
        loseMessage = "LoseMatchGame";


        
        // With mFlashRange 5, alpha changes by 0.16 per frame and the miss jitter starts at 2
        // units.
        mGlowStep = .8f/mFlashRange;
        mMiddleIconIncreaseStep = 10.0f/mFlashRange;
    }
    
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // During the nix effect all other updates are skipped; after 3 seconds the effect stops
        // and the scroll direction flips.
        if (mNixEffect)
        {
            if (Time.time - mNixEffectTime >= mNixEffectDuration)
            {
                if (mScript != null)
                {
                    mScript.StopNixEffect();
                    ChangeDirection();
                }
                mNixEffect = false;
            }
            return;
        }

        if (!mIsPaused)
        {
            if (mScript != null)
            {
                // While running, only the middle icon's size is updated each frame.
                mScript.ResizeMiddleIcon();
            }
        }
        else
        {
            // keep the rest of the icons are the default size and are centered with the middle icon
            mScript.CenterIcons();

            if (mHitSuccess)
            {
                // draws attention to the middle icon when stopping it
                // seemed hard to tell which icon it was the first time
                if (Time.time - mStopTime < 0.5f * .5f || 
                    (Time.time - mStopTime >= 0.5f && Time.time - mStopTime < 0.5f + .25f))
                {
                    mFlashDirection = 1.0f;
                }
                else
                {
                    mFlashDirection = -1.0f;
                }

                mFlashStep += mFlashDirection;
                mGlowingSmall.alpha += mGlowStep * mFlashDirection;
                mGlowingBig.alpha += mGlowStep * mFlashDirection;
                mMiddleIcon.alpha += mGlowStep * mFlashDirection;
                // The middle icon grows by 0.25 on every side each frame while the direction is +1
                // and shrinks by the same amount while it is -1.
                mMiddleIcon.relativeRect = new UnityEngine.Rect(mMiddleIcon.relativeRect.xMin - mFlashDirection * 0.25f,
                                                        mMiddleIcon.relativeRect.yMin - mFlashDirection * 0.25f,
                                                        mMiddleIcon.relativeRect.width + 2 * mFlashDirection * 0.25f,
                                                        mMiddleIcon.relativeRect.height + 2 * mFlashDirection * 0.25f);

                // The marker rises for the first half second and then falls; the steps are per
                // frame, so its end position depends on frame rate, which is why it is restored
                // from mMarkerOriginalRect afterwards.
                if (Time.time - mStopTime < 0.5f)
                {
                    mMarker.relativeRect = new UnityEngine.Rect(mMarker.relativeRect.xMin,
                                                       mMarker.relativeRect.yMin - mMarkerIncreaseStep,
                                                       mMarker.relativeRect.width,
                                                       mMarker.relativeRect.height);
                }
                else
                {
                    mMarker.relativeRect = new UnityEngine.Rect(mMarker.relativeRect.xMin,
                                                        mMarker.relativeRect.yMin + mMarkerIncreaseStep,
                                                        mMarker.relativeRect.width,
                                                        mMarker.relativeRect.height);
                }

                mGlowMarker.alpha += mGlowStep * mFlashDirection;
            }

            // draws attention to the middle icon by alternating between sizes
            if (mMiss)
            {
                // On a miss the middle icon is shifted sideways by twice the step, and the sign
                // flips every frame, so it jitters; with the step of 1 set in OnMiss, x moves +2,
                // then -2, and so on.
                mMiddleIcon.relativeRect = new UnityEngine.Rect( mMiddleIcon.relativeRect.xMin + mMiddleIconIncreaseStep * 2,
                                                      mMiddleIcon.relativeRect.yMin,
                                                      mMiddleIcon.relativeRect.width,
                                                      mMiddleIcon.relativeRect.height);
                mMiddleIconIncreaseStep *= -1;

                if (Time.time - mStopTime < 0.5f)
                {
                    mMarker.relativeRect = new UnityEngine.Rect(mMarker.relativeRect.xMin,
                                                       mMarker.relativeRect.yMin - mMarkerIncreaseStep,
                                                       mMarker.relativeRect.width,
                                                       mMarker.relativeRect.height);
                }
                else
                {
                    mMarker.relativeRect = new UnityEngine.Rect(mMarker.relativeRect.xMin,
                                                       mMarker.relativeRect.yMin + mMarkerIncreaseStep,
                                                       mMarker.relativeRect.width,
                                                       mMarker.relativeRect.height);
                }
            } 

            // All timings count from mStopTime set in Pause; after one second the grid resumes.
            if (Time.time - mStopTime >= 1.0f)
            {
                if (mScript != null)
                {
                    mScript.IsPaused = false;
                }

                mIsPaused = false;
                // Hit visuals go back to their resting alphas and the marker to its saved rect
                // before the win check.
                if (mHitSuccess)
                {
                    mMiddleIcon.visible = false;
                    mHitSuccess = false;
                    mGlowingSmall.visible = false;
                    mGlowingBig.visible = false;
                    mConstantImage.alpha = 1.0f;
                    mGlowingSmall.alpha = 0.2f;
                    mGlowingBig.alpha = 0.2f;
                    mFlashStep = 0;
                    mMarker.relativeRect = mMarkerOriginalRect;


                    // On a win the grid is stopped with speed 0 and the button is disabled;
                    // otherwise Reset picks the next target and restarts the grid.
                    if (hitsEarned >= mHitsRequired )
                    {
                        UIMGGrid grid = gridFrame.FindWidget("mg grid", true) as UIMGGrid;
                        if (grid != null)
                        {
                            mScript = grid.GetScript<USMatchGameGridScript>();                            
                            mScript.MoveGrid(0); // stop the motion
                        }
                        mRedButton.SetState(UIButton.State.Enabled, false);
                        StartGoodJobSequence();
                    }
                    else
                    {
                        Reset();
                    }
                }


                // A miss keeps the current target; only the marker is restored.
                if (mMiss)
                {
                    mMiss = false;
                    mMarker.relativeRect = mMarkerOriginalRect;
                }
            }
        }
    }

    public void LayoutLoaded(string path, object treeNode, object windowType)
    {
        if (!String.IsNullOrEmpty(mAudioBGM))
        {
            SetBGM();
        }

        // The layout must be deserialized before any of the lookups below can find their widgets.
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroMatching_Layout");
        gridFrame = UIManager.Instance.root.FindWidget("root uiwidget MicroMatching_Layout_Grid_Frame");        

        ChangeInstructionText();

        UIWidget iconsWidget = microgameWidget.FindWidget("Icons");        
        if( iconsWidget != null)
        {
            iconsWidget.visible = false;
        }
        mGlowingSmall = microgameWidget.FindWidget("Glowing-Small") as UISubPicture;
        mGlowingSmall.alpha = 0;
        mGlowingBig = microgameWidget.FindWidget("Glowing-Big") as UISubPicture;
        mGlowingBig.alpha = 0;
        UIWidget redButtonWidget = microgameWidget.FindWidget("Stop Button");

        if (redButtonWidget == null)
        {
            Debug.LogError("MatchGame.Reset Error! Stop Button is not found");
            return;
        }

        mRedButton = redButtonWidget.FindWidget("Red Button") as UIButton;
        if (mRedButton == null)
        {
            Debug.LogError("MatchGame.Reset Error! Red Button is not found");
            return;
        }
        mRedButton.RemoveScript<USPlayOnEvent>();
        mRedButton.layer = 10;

        UISubPicture button = redButtonWidget.FindWidget("Stop Text") as UISubPicture;
        button.layer = 11;

        mConstantImage = microgameWidget.FindWidget("GameIcon0") as UIPicture;
        if (mConstantImage == null)
        {
            Debug.LogError("MatchGame.Reset Error! GameIcon0 is not found");
            return;
        }
        
        //Taking off the PANELGLOW
        UIWidget PanelGlow = microgameWidget.FindWidget("new Container PanelGlow 132");
        if (PanelGlow != null)
        {
            PanelGlow.visible = false;
        }
        
        // Adjusting the size of the frame slightly to accommodate for the missing PanelGlow
        if (gridFrame != null)
        {
            UIWidget matchwidget = gridFrame.FindWidget("matchwidget");
            // The frame is moved up by 5 and made 10 taller, so it grows by 5 at both top and
            // bottom; the grid only gets 10 more height.
            matchwidget.relativeRect = new Rect(matchwidget.relativeRect.xMin, matchwidget.relativeRect.yMin - 5, matchwidget.relativeRect.width, matchwidget.relativeRect.height + 10);
            UIMGGrid grid = matchwidget.FindWidget("mg grid") as UIMGGrid;
            grid.relativeRect = new Rect(grid.relativeRect.xMin, grid.relativeRect.yMin, grid.relativeRect.width, grid.relativeRect.height + 10);
        }
        
        InitHitMissIcons();

        // Every child of both containers is moved 155 units left.
        foreach (UIWidget child in gridFrame.children)
        {
            child.relativeRect = new Rect(child.relativeRect.xMin - 155, child.relativeRect.yMin, child.relativeRect.width, child.relativeRect.height);
        }
        
        foreach (UIWidget child in microgameWidget.children)
        {
            child.relativeRect = new Rect(child.relativeRect.xMin - 155, child.relativeRect.yMin, child.relativeRect.width, child.relativeRect.height);
        } 
        
        // The list is padded before Reset hands it to the grid script.
        CheckList();
        Reset();
        UIScaleAnimationPicture good = microgameWidget.FindWidget("Good") as UIScaleAnimationPicture;
        if (good != null)
        {
            good.visible = false;
        }

        AdjustToCenter();
    }

    /// <summary>
    /// The "Tries10" widget holds 10 slots: slots 1 to 5 are used for hits and 6 to 10 for misses,
    /// which is why both counts are capped at 5.
    /// </summary>
    protected void InitHitMissIcons()
    {
        UIWidget tries = microgameWidget.FindWidget("Tries10");
        if (tries == null)
        {
            Debug.LogError("MatchGame.InitHitMissIcons Error! Tries10 is not found");
            return;
        }

        mHitsRequired = Math.Min(5, mHitsRequired);
        mErrorsAllowed = Math.Min(5, mErrorsAllowed);

        // A missing part stops the loop, leaving shorter marker lists; OnHit and OnMiss check the
        // list counts before indexing.
        for (int i = 1; i <= 10; i++)
        {
            string icon = "Try 10-" + i;
            UIWidget icon_widget = tries.FindWidget(icon);
            if (icon_widget == null)
            {
                Debug.LogError("MatchGame.InitHitMissIcons Error! " + icon + " is not found: mHitsRequired = " + mHitsRequired + " mErrorsAllowed: " + mErrorsAllowed);
                break;
            }
            UISubPicture blank_icon = icon_widget.FindWidget("Blank") as UISubPicture;
            if (blank_icon != null)
            {
                blank_icon.layer = 2;
            }
            else
            {
                Debug.LogError("MatchGame.InitHitMissIcons Error! " + icon + "/Blank is not found");
                break;
            }

            UISubPicture check_icon = icon_widget.FindWidget("Check Mark") as UISubPicture;
            if (check_icon != null)
            {
                check_icon.visible = false;
                check_icon.layer = 2;
            }
            else
            {
                Debug.LogError("MatchGame.InitHitMissIcons Error! " + icon + "/Check Mark is not found");
                break;
            }

            UISubPicture x_icon = icon_widget.FindWidget("X Mark") as UISubPicture;
            if (x_icon != null)
            {
                x_icon.visible = false;
                x_icon.layer = 2;
            }
            else
            {
                Debug.LogError("MatchGame.InitHitMissIcons Error! " + icon + "/X Mark is not found");
                break;
            }

            UISubPicture glowing_icon = icon_widget.FindWidget("Glowing") as UISubPicture;
            if (glowing_icon != null)
            {
                glowing_icon.visible = false;
                glowing_icon.layer = 2;
            }
            else
            {
                Debug.LogError("MatchGame.InitHitMissIcons Error! " + icon + "/Glowing is not found");
                break;
            }

            // Hits take the last mHitsRequired of slots 1 to 5, and misses take the first
            // mErrorsAllowed of slots 6 to 10; for example, 3 hits and 2 errors use slots 3, 4, 5
            // and 6, 7, and the rest are hidden.
            if (i > 5 - mHitsRequired && i <= 5)
            {
                mHitImages.Add(check_icon);
            }
            else if (i >= 6 && i < 6 + mErrorsAllowed)
            {
                mMissImages.Add(x_icon);
            }
            else
            {
                icon_widget.visible = false;
            }
        }    

        InitEffects();
    }    

    /// <summary>
    /// Linear search of images by icon name; the caller checks that images is not null.
    /// </summary>
    private bool isExistsTarget( string targetName )
    {
        foreach ( IconPair l in images )
        {
            if ( l.IconName == targetName )
            {
                return true;
            }
        }
        return false;
    }

    private void Reset()
    {
        // A random icon from images is chosen when targets are not static or the current target is
        // not among the images.
        if (images != null && (!isExistsTarget(targetIconName) || !mTargetIconStatic))
        {
            // choose a random icon from the icon pool
            targetIconName = images[UnityEngine.Random.Range(0, images.Count - 1)].IconName;
        }
        else if (mTargetIconStatic && targets.Count > mHitsEarned)
        {
            targetIconName = targets[mHitsEarned].IconName;
        }

        // The icon's URL is loaded when one exists; otherwise the target name itself is used as
        // the texture path.
        if (GetIconUrl(targetIconName) != null)
            mConstantImage.LoadTexture(GetIconUrl(targetIconName), TextureHandler);
        else
            mConstantImage.LoadTexture(targetIconName, TextureHandler);

        if (gridFrame != null)
        {
            UIMGGrid grid = gridFrame.FindWidget("mg grid", true) as UIMGGrid;
            if (grid != null)
            {
                grid.visible = true;
                mScript = grid.GetScript<USMatchGameGridScript>();
                if (mScript != null)
                {
                    mScript.LoadImages(images);           
                    
                    bool left = (direction == MatchGameConfiguration.MovingDirection.Left);
                    // Left maps to positive speed and Right to negative; ChangeDirection uses the
                    // same mapping.
                    mScript.MoveGrid((left ? 1.0f : -1.0f) * speed);                    
                    mScript.MoveLeft = left;
                }
            }
        }

        // Each button press is handled by CheckWin.
        mRedButton.AddScript<USEvent>().OnMouseDownEvent =
            delegate(UIWidget w)
            {
                CheckWin();
            };
    }

    private void CheckList()
    {
        // if there aren't enough items to fill up the squares, repeat until it's full.
        List<IconPair> templist = new List<IconPair>(images); 
        // Appends copies of the original list until there are more than numIcons entries; for
        // example, 3 icons become 6 and then 9.
        while (images.Count <= numIcons)
        {
            images.AddRange(templist);
        } 
    }

    private void CheckWin()
    {
        // Presses during the one-second pause are ignored.
        if (mIsPaused)
        {
            return;
        }

        UIPicture middleIcon = mScript.GetMiddleIcon();
        if (middleIcon == null)
        {
            Debug.LogError("MatchGame.CheckWin Error! Middle icon is not found");
            return;
        }

        string middleIconName = middleIcon.texture.name;

        if (!String.IsNullOrEmpty(middleIconName))
        {
            mMiddleIcon = middleIcon;

            // The match relies on the loaded texture's name being equal to targetIconName; an
            // empty texture name counts as a miss.
            if (middleIconName == targetIconName)
            {
                mFlashStep = 0;
                OnHit();
            }
            else
            {
                OnMiss();
            }
        }
        else
        {
            OnMiss();
        }
    }

    protected override bool OnMiss()
    {
        SoundManager.Instance.Play("SFX_mini_games_minor_failure", SoundManager.VolumeSource.Sounds, null);

        // The error count is incremented before the comparison, so the next X mark is shown and
        // its parent becomes the marker to animate.
        if (mMissImages.Count >= ++errorsEarned)
        {
            mMissImages[errorsEarned - 1].visible = true;
            mMarker = mMissImages[errorsEarned - 1].parent;
            mMarkerOriginalRect = mMarker.relativeRect;
            mGlowMarker = mMarker.FindWidget("Glowing") as UISubPicture;
            mGlowMarker.visible = true;
            mMiddleIconIncreaseStep = 1;
        }

        mMiss = true;

        // When the limit is reached, the lose message is sent and the game closes right away
        // without pausing, and the method returns true.
        if (errorsEarned >= mErrorsAllowed)
        {
            NotificationService<string>.Notify(loseMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);

            CloseMG(string.Empty);

            if (gridFrame != null)
            {
                gridFrame.DestroySelf();
            }

            return true;
        }

        Pause();
        return false;
    }

    protected override bool OnHit()
    {
        SoundManager.Instance.Play("SFX_mini_games_swap_items_move_chimes", SoundManager.VolumeSource.Sounds, null);

        mHitSuccess = true;

        // The hit count is incremented before the comparison, so the next check mark is shown;
        // whether the game is won is decided in OnUpdate after the pause.
        if (mHitImages.Count >= ++hitsEarned)
        {
            mHitImages[hitsEarned - 1].visible = true;
            mMarker = mHitImages[hitsEarned - 1].parent;
            mMarkerOriginalRect = mMarker.relativeRect;
            mGlowMarker = mMarker.FindWidget("Glowing") as UISubPicture;
            mGlowMarker.visible = true;
        }

        Pause();
        return false;
    }

    protected override void CleanUpUI()
    {
        if (gridFrame != null)
        {            
            gridFrame.DestroySelf();            
        }
        
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Matching/MicroMatching_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Timing/MicroTimingButtons_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Matching/MicroMatchingIconRings_Texture.txt");               

        // Unloads the target textures recorded by TextureHandler and then the textures recorded by
        // the grid script.
        foreach (string s in mPaths)
        {
            DownloadManager.Instance.ConditionalUnload(s);

        }
        if (mScript != null)
        {
            foreach (string s in mScript.paths)
            {
                DownloadManager.Instance.ConditionalUnload(s);

            }
        }
        base.CleanUpUI();
    }  

    public override void CloseMG( string mess )
    {
        if (!String.IsNullOrEmpty(mAudioBGM))
        {
            RemoveBGM();
        }

        if (gridFrame != null)
        {
            gridFrame.DestroySelf();
        }

        base.CloseMG( mess );


    }

    private void Pause()
    {
        if (mScript != null)
        {
            mScript.IsPaused = true;
        }

        // OnUpdate measures all pause, flash and marker timings from this time.
        mStopTime = Time.time;
        mIsPaused = true;
        mScript.CenterIcons();
    }

    private void ChangeDirection()
    {
        if (gridFrame != null)
        {
            UIMGGrid grid = gridFrame.FindWidget("mg grid", true) as UIMGGrid;
            if (grid != null)
            {
                mScript = grid.GetScript<USMatchGameGridScript>();
                if (mScript != null)
                {
                    // Flips the direction and restarts the grid with the signed speed.
                    direction = (direction == MatchGameConfiguration.MovingDirection.Left) ? MatchGameConfiguration.MovingDirection.Right : MatchGameConfiguration.MovingDirection.Left;
                    bool left = (direction == MatchGameConfiguration.MovingDirection.Left);
                    mScript.MoveGrid((left ? 1.0f : -1.0f) * speed);
                    mScript.MoveLeft = left;
                }
            }
        }
    }

    protected override void OnNixAction()
    {
        if (mScript != null)
        {
            // The nix effect starts only when a grid script exists, but the sound is played in
            // either case.
            mNixEffect = true;
            mNixEffectTime = Time.time;

            mScript.StartNixEffect();
        }

        SoundManager.Instance.Play("SFX_micro_games_matching", SoundManager.VolumeSource.Sounds, null);
    }

    protected override bool isReadyForNix()
    {
        return true;
    }

    void OnNixEffectShaking()
    {

    }
}
