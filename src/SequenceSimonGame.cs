/*
 * Runs a Simon-style memory round. Once the layout loads, the player presses the center button,
 * watches a random run of symbol buttons flash with sounds, then repeats it. A full match earns a
 * hit and lengthens the run by one; a wrong press or a timeout earns a miss. OnUpdate drives the
 * round each frame through mState, and the button scripts call back into OnInputBtnPressed and
 * OnCenterBtnPressed. OnNixAction separately shakes the symbols, shifts them one slot round the
 * ring and remaps the stored sequences to follow them. SetConfiguration must run first: it stores
 * the settings and requests the layout, whose callback builds the widgets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SequenceSimonGame : MicroGameBehaviour
{
    /// <summary>
    /// mState moves among WaitToStart, Watch, Prompt, Success and Strike. mNixState uses Loading as
    /// its resting value and acts only on NixShakingEffect and NixAnimation.
    /// </summary>
    public enum GameState
    {
        Loading = 0,
        WaitToStart = 1,
        Prepare = 2,
        Watch = 3,
        Prompt = 4,
        Strike = 5,
        Success = 6,

        NixAnimation = 7,
        NixShakingEffect = 8,
    }


    /// <summary>
    /// Button indices into mInputWidget that the player must repeat. The list is kept across
    /// rounds, so each hit makes it one longer.
    /// </summary>
    public List<int> sequence;
    /// <summary>
    /// The player's presses this round. They are checked as a prefix of sequence.
    /// </summary>
    public List<int> userSequence;
    public List<string> btns;

    /// <summary>
    /// Position in sequence being flashed during Watch. -1 means the first flash has not started
    /// yet.
    /// </summary>
    private int idxPlayed = -1;

    /// <summary>
    /// Time spent so far in Success or Strike. After mPauseAfterHitOrMiss seconds the game moves
    /// on.
    /// </summary>
    private float mElapsedPauseTime;
    /// <summary>
    /// True while waiting in the gap between flashes, false while a flash is animating.
    /// </summary>
    private bool mWatchPause;
    private float mPauseAfterHitOrMiss = 1;

    private List<string> inputBtns;

    private string mBtnSkin;
    private float mElapsedTimeBetweenFlash = 0f;
    private float mElapsedPromptTime = 0f;

    private UISkin mThemedSkin;
    private UISubPicture mModeIndicator;
    private USMicroGameButton ugb;

    private USSimonCenterBtn mCenterBtn;
    private UIWidget mSimonRoot;
    private UIWidget mSymbolItems;

    /// <summary>
    /// Default length. SetConfiguration raises any configured value below 3 to 3.
    /// </summary>
    private int mStartingSequenceLength = 8;

    private float mTimePerIconFlash = 1f;
    private float mTimeBetweenIconFlash = 1f;

    private int mNumBtns = 5;

    /// <summary>
    /// Seconds allowed in Prompt without a press before it counts as a miss. Zero or less disables
    /// the timeout.
    /// </summary>
    private float mInactivityTolerance = 5;

    /// <summary>
    /// A value above zero replaces the configured flash timings in LayoutLoaded.
    /// </summary>
    protected int mLevel = -1;

    /// <summary>
    /// Color sub-pictures of the symbol buttons. A button's index here equals the id given to its
    /// USSimonInputBtn.
    /// </summary>
    private List<UIWidget> mInputWidget = new List<UIWidget>();


    private float mNixAnimationDuration = 1.5f;
    /// <summary>
    /// Movable overlay pictures used during the disruption. Overlay i belongs to button i.
    /// </summary>
    private List<UIPicture> mRotationIconWidget = new List<UIPicture>();


    private float mShakingDuration = 3f;
    private float mShakingTimePrev;


    private GameState mNixState;

    /// <summary>
    /// Texture paths reported by TextureHandler, released in CleanUpUI.
    /// </summary>
    private List<string> mPaths = new List<string>();

    private GameState mState;
    public GameState State
    {
        get { return mState; }
    }

    void Awake()
    {
        winMessage = "WinSequenceSimonGame";
        loseMessage = "LoseSequenceSimonGame";
    }

    public void SetConfiguration(IMicrogameConfiguration pconfig)
    {
        SequenceSimonGameConfiguration miniGameConfiguration = pconfig as SequenceSimonGameConfiguration;
        mAudioBGM = miniGameConfiguration.audio_bgm;

        userSequence = new List<int>();

        btns = miniGameConfiguration.inputBtns;
        // numBtns selects the 5_Symbols or 6_Symbols group in LayoutLoaded, so it is held to 5 or
        // 6. A failed parse gives 0, which becomes 5.
        mNumBtns = Mathf.Clamp(miniGameConfiguration.numBtns, 5, 6);
        mStartingSequenceLength = miniGameConfiguration.startingSequenceLength <= 3 ? 3 :
                                        miniGameConfiguration.startingSequenceLength;
        mTimePerIconFlash = miniGameConfiguration.timePerIconFlash > 0f ?
                                        miniGameConfiguration.timePerIconFlash : 1f;
        mTimeBetweenIconFlash = miniGameConfiguration.timeBetweenIconFlash > 0f ?
                                        miniGameConfiguration.timeBetweenIconFlash : 1f;

        // Hits are held to 1..5, matching the five hit slots in Tries.
        mHitsRequired = miniGameConfiguration.numHitsToWin < 1 ? 1 : miniGameConfiguration.numHitsToWin;
        mHitsRequired = Mathf.Clamp(mHitsRequired, 1, 5);

        mErrorsAllowed = miniGameConfiguration.numErrorsAllowed < 0 ? 0 : miniGameConfiguration.numErrorsAllowed;
        // This clamp overrides the zero floor above, so a configured 0 becomes 1.
        mErrorsAllowed = Mathf.Clamp(mErrorsAllowed, 1, 5);

        mInactivityTolerance = miniGameConfiguration.inactivityTolerance;

        mLevel = miniGameConfiguration.level;
        mInstruction = miniGameConfiguration.instruction;

        // Uses the first supplied layout when it has a URL, otherwise the built-in Simon layout.
        if (Layouts != null && Layouts.Count > 0 && !string.IsNullOrEmpty(Layouts[0].fullUrl))
        {
            DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode), null, true);
        }
        else
        {
            DownloadManager.LoadAsset("UI/Layouts/Task/MicroSimon_Layout.txt", LayoutLoaded,
                                                                            typeof(TreeNode), null, true);
        }
    }


    /// <summary>
    /// Builds the game from the loaded layout: it applies level timings, fills the Tries slots,
    /// wires the center and symbol buttons, and ends in WaitToStart with every symbol button
    /// deactivated.
    /// </summary>
    public void LayoutLoaded(string path, object treeNode, object windowType)
    {
        // Each level shortens both timings by 0.05 s. Level 2 gives a 0.65 s flash and a 0.4 s
        // gap.
        if (mLevel > 0)
        {
            mTimePerIconFlash = 0.75f - mLevel * 0.05f;
            mTimeBetweenIconFlash = 0.5f - mLevel * 0.05f;
        }

        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            SetBGM();
        }

        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroSimon_Layout");

        AdjustToCenter();

        ChangeInstructionText();

        UIWidget tries = microgameWidget.FindWidget("Tries", true);

        if (tries != null)
        {
            UIWidget pointWidget = null;
            int numTheme = 1;

            // Walks Try 1, Try 2 and so on until a name is missing. Slots 1 to 5 mark hits and
            // slots from 6 on mark errors. With 3 hits required and 2 errors allowed, Try 1-3 and
            // Try 6-7 show their blank and get an image, while Try 4-5 and Try 8 onward hide it.
            while ((pointWidget = tries.FindWidget("Try " + numTheme, true)) != null)
            {
                UIWidget blank = pointWidget.FindWidget("Blank", true);
                if (numTheme <= 5)
                {
                    if (numTheme <= mHitsRequired)
                    {
                        if (blank != null)
                        {
                            blank.visible = true;
                        }
                        AddPointImage(pointWidget);
                    }
                    else
                    {
                        if (blank != null)
                        {
                            blank.visible = false;
                        }
                    }
                }
                else
                {
                    if (numTheme - 5 <= mErrorsAllowed)
                    {
                        if (blank != null)
                        {
                            blank.visible = true;
                        }
                        AddPenaltyImage(pointWidget);
                    }
                    else
                    {
                        if (blank != null)
                        {
                            blank.visible = false;
                        }
                    }
                }

                ++numTheme;
            }
        }

        InitEffects();

        UIWidget centerBtn = microgameWidget.FindWidget("Watch Button", true);
        mCenterBtn = centerBtn.GetScript<USSimonCenterBtn>();
        // Also sets the start prompt text and the default face.
        ActivateCenterBtn();
        mCenterBtn.game = this;
        mSimonRoot = microgameWidget.FindWidget("MicroSimon", true);

        if (mSimonRoot != null)
        {
            // Picks the symbol group matching the button count, for example 5_Symbols.
            mSymbolItems = mSimonRoot.FindWidget(mNumBtns.ToString() + "_Symbols", true);

            if (mSymbolItems != null)
            {
                mSymbolItems.visible = true;

                int idx = 0;

                foreach (UIWidget child in mSymbolItems.children)
                {
                    // Only children whose name contains Button become inputs. Ids follow child
                    // order, so each id matches its mInputWidget index.
                    if (child.name.Contains("Button"))
                    {
                        UIBoundaryCheckHelpSubPicture widget = child.FindWidget("Color") as UIBoundaryCheckHelpSubPicture;
                        USSimonInputBtn inputBtn = widget.AddScript<USSimonInputBtn>();

                        mInputWidget.Add(widget);

                        object url = GetRandomIconUrl();
                        // Falls back to the default icon when no random icon is available.
                        if (url == null)
                            url = GetDefaultIconUrl();

                        inputBtn.SetSymbolTexture(url, TextureHandler);
                        inputBtn.SetId(idx++);
                        // A flash lasts the same time whether the game plays it or a press
                        // triggers it.
                        inputBtn.timePerFlash = mTimePerIconFlash;
                        inputBtn.game = this;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Check layout file");
        }

        mState = GameState.WaitToStart;
        
        // Collects each button's background glow into mExplodes and deactivates every button until
        // the center button starts a round.
        mExplodes.Clear();
        foreach (UIWidget child in mInputWidget)
        {
            var jsInputWidget = child.GetScript<USSimonInputBtn>();
            if (jsInputWidget == null) continue;

            mExplodes.Add(jsInputWidget.mBackgroundFlash);
            jsInputWidget.Deactivate();
        }
    }

    /// <summary>
    /// Called by a symbol button when pressed during Prompt. With sequence [2,0,4], presses [2,0]
    /// just wait, [2,0,4] is a hit and [2,1] is a miss. Every press restarts the inactivity timer.
    /// </summary>
    public void OnInputBtnPressed(int btn)
    {
        userSequence.Add(btn);
        mElapsedPromptTime = 0F;

        // The count check keeps GetRange within bounds.
        if (userSequence.Count <= sequence.Count && sequence.GetRange(0, userSequence.Count).SequenceEqual(userSequence))
        {
            if (sequence.Count == userSequence.Count)
            {
                OnHit();
                
                mCenterBtn.SetText("Great!");

                // Grows the sequence for the next round. OnCenterBtnPressed will not rebuild it
                // because it is no longer empty.
                AddToSequence();

                // Reaching the required hits starts the win sequence. The Success pause still
                // plays out in OnUpdate.
                if (hitsEarned >= mHitsRequired)
                {
                    StartGoodJobSequence();
                }
                mState = GameState.Success;

                mCenterBtn.SetToSuccessFace();
            }
        }
        else
        {

            OnMiss();
            
            // The last allowed error shows Nice Try. The game closes only after the Strike pause.
            if (errorsEarned >= mErrorsAllowed)
            {
                mCenterBtn.SetText("Nice Try");
            }
            else
            {
                mCenterBtn.SetText("Try Again");
            }

            mState = GameState.Strike;
            mCenterBtn.SetToFailFace();
        }
    }
    /// <summary>
    /// Acts only on release and only in WaitToStart, so down events and presses in other states are
    /// ignored. The sequence is created once at the starting length, and later rounds reuse the
    /// grown one.
    /// </summary>
    public void OnCenterBtnPressed(KeyCode key, bool isDown)
    {
        if (isDown || mState != GameState.WaitToStart) return;

        if (sequence == null || sequence.Count < 1)
        {
            sequence = InitSequence(mStartingSequenceLength);
        }
        mState = GameState.Watch;

        foreach (UIWidget child in mInputWidget)
        {
            var jsInputWidget = child.GetScript<USSimonWidget>();
            if (jsInputWidget == null) continue;

            jsInputWidget.Deactivate();
        }

        // Makes OnGameStatusWatch begin again from the first element.
        idxPlayed = -1;
    }

    /// <summary>
    /// Plays the sequence one element per cycle: it animates the button's flash until Animate
    /// reports done, waits mTimeBetweenIconFlash, then advances and plays the next sound. After the
    /// last gap it switches to Prompt, enables the buttons and clears the player's input. Three
    /// elements with a 0.65 s flash and a 0.4 s gap take about 3.15 s.
    /// </summary>
    private void OnGameStatusWatch()
    {
        mCenterBtn.SetText("Watch");
        mCenterBtn.Deactivate();

        if (idxPlayed < 0)
        {
            idxPlayed = 0;
            // Sound names are 1-based, so button id 0 plays simon_1.
            int lightId = mInputWidget[sequence[idxPlayed]].GetScript<USSimonInputBtn>().id +1;
            SoundManager.Instance.Play("simon_" + lightId.ToString(), SoundManager.VolumeSource.Sounds);
        }

        if (mWatchPause)
        {
            mElapsedTimeBetweenFlash += Time.deltaTime;

            if (mElapsedTimeBetweenFlash >= mTimeBetweenIconFlash)
            {
                mWatchPause = false;
                mElapsedTimeBetweenFlash = 0f;
                ++idxPlayed;

                if (idxPlayed >= sequence.Count)
                {
                    mState = GameState.Prompt;

                    foreach (UIWidget child in mInputWidget)
                    {
                        var jsInputWidget = child.GetScript<USSimonWidget>();
                        if (jsInputWidget == null) continue;

                        jsInputWidget.Activate();
                    }

                    userSequence.Clear();
                    mElapsedPromptTime = 0f;
                }
                else
                {
                    int lightId = mInputWidget[sequence[idxPlayed]].GetScript<USSimonInputBtn>().id +1;
                    SoundManager.Instance.Play("simon_" + lightId.ToString(), SoundManager.VolumeSource.Sounds);
                }
            }
        }
        else
        {
            if (mInputWidget[sequence[idxPlayed]].GetScript<USSimonInputBtn>().Animate(Time.deltaTime))
            {
                mWatchPause = true;
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        switch (mState)
        {
            case GameState.Watch:
                {
                    OnGameStatusWatch();
                    break;
                }
            case GameState.Prompt:
                {
                    mCenterBtn.SetText("Your Turn");

                    // Counts time since the last press, or since Prompt began.
                    if (mInactivityTolerance > 0)
                    {
                        mElapsedPromptTime += Time.deltaTime;

                        if (mElapsedPromptTime >= mInactivityTolerance)
                        {
                            mState = GameState.Strike;
                            mCenterBtn.SetToFailFace();
                            // A timeout counts as a miss and clears any partial input.
                            OnMiss();
                            userSequence.Clear();
                        }
                    }
                    break;
                }
            case GameState.Success:
                {
                    mElapsedPauseTime += Time.deltaTime;

                    // Success and Strike both wait mPauseAfterHitOrMiss (1 s) before acting, so
                    // the face and text stay visible.
                    if (mElapsedPauseTime >= mPauseAfterHitOrMiss)
                    {
                        mElapsedPauseTime = 0F;
                        // On a win only the music is removed here. The win sequence already
                        // started in OnInputBtnPressed, and the state stays Success.
                        if (hitsEarned >= mHitsRequired)
                        {
                            if (!string.IsNullOrEmpty(mAudioBGM))
                            {
                                RemoveBGM();
                            }
                        }
                        else
                        {
                            GoToWaitToStartState();
                        }
                    }
                    break;
                }
            case GameState.Strike:
                {
                    mElapsedPauseTime += Time.deltaTime;

                    if (mElapsedPauseTime >= mPauseAfterHitOrMiss)
                    {
                        mElapsedPauseTime = 0F;
                        // With no errors left, sends the lose message and closes the game.
                        if (errorsEarned >= mErrorsAllowed)
                        {
                            NotificationService<string>.Notify(loseMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
                            CloseMG(string.Empty);
                        }
                        else
                        {
                            GoToWaitToStartState();
                        }
                    }
                    break;
                }
            default:
                break;
        }

        // The disruption runs every frame regardless of mState, so it can overlap watching or
        // prompting.
        OnNixState();
    }

    private List<int> InitSequence(int sequenceLength)
    {
        List<int> list = new List<int>();

        for (int i = 0; i < sequenceLength; i++)
        {
            // Values fall in 0..mNumBtns-1 because integer Random.Range excludes its upper bound.
            list.Add(UnityEngine.Random.Range(0, mNumBtns));
        }

        return list;
    }

    private void AddToSequence()
    {
        sequence.Add(UnityEngine.Random.Range(0, mNumBtns));        
    }

    public override void CloseMG(string mess)
    {
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            RemoveBGM();
        }
        base.CloseMG(mess);
    }

    /// <summary>
    /// Returns to the start screen between rounds: buttons off and the center button back to Press
    /// to begin.
    /// </summary>
    private void GoToWaitToStartState()
    {
        mState = GameState.WaitToStart;

        foreach (UIWidget child in mInputWidget)
        {
            var jsInputWidget = child.GetScript<USSimonWidget>();
            if (jsInputWidget == null) continue;

            jsInputWidget.Deactivate();
        }

        ActivateCenterBtn();
    }

    private void ActivateCenterBtn()
    {
        mCenterBtn.SetText("Press to begin");
        mCenterBtn.Activate();
        mCenterBtn.SetToDefaultFace();
    }

    /// <summary>
    /// Steps an index one place around a ring of count. Direction 0 goes back and any other value
    /// goes forward. With count 5, (0, 0) gives 4 and (1, 4) gives 0.
    /// </summary>
    private int GetNextIndex(int direction, int currentIndex, int count)
    {
        if (direction == 0)
        {
            var prevIdx = currentIndex - 1;
            return prevIdx >= 0 ? prevIdx : count - 1;
        }

        return (currentIndex + 1) % count;
    }

    /// <summary>
    /// Waits until every overlay tween has finished. It then hides the overlays, stops their
    /// effects, shows the real icons again and sets mNixState to Loading, which ends the
    /// disruption.
    /// </summary>
    private void OnNixAnimation()
    {
        foreach (var child in mRotationIconWidget)
        {
            var tween = child.GetScript<USSimonTweener>();
            if (tween == null) continue;

            if (tween.update)
            {
                return;
            }
        }

        foreach (var child in mRotationIconWidget)
        {
            child.visible = false;
            var nixEffect = child.GetScript<USMicroNixEffectScript>();
            if (nixEffect != null)
            {
                nixEffect.Stop();
            }
        }

        foreach (UIWidget child in mInputWidget)
        {
            UIBoundaryCheckHelpSubPicture inputBtn = child as UIBoundaryCheckHelpSubPicture;
            if (inputBtn == null) continue;

            var jsInPutBtn = inputBtn.GetScript<USSimonInputBtn>();
            if (jsInPutBtn == null) continue;

            jsInPutBtn.pictureIcon.visible = true;
        }

        mNixState = GameState.Loading;
    }


    /// <summary>
    /// Covers each icon with a freely movable overlay. Overlays are created once; each disruption
    /// places them over the icons' current positions with the current textures, hides the real
    /// icons and starts the effects.
    /// </summary>
    private void SetupRotationIcons()
    {
        if (mRotationIconWidget.Count == 0)
        {
            for (int i = 0; i < mInputWidget.Count; i++)
            {
                UIPicture pic = mSymbolItems.AddWidget<UIPicture>(string.Format("RotationSymbol_{0}", i));
                if (pic != null)
                {
                    pic.AddScript<USSimonTweener>();
                    pic.AddScript<USMicroNixEffectScript>();
                    mRotationIconWidget.Add(pic);
                }
            }
        }

        for (int i = 0; i < mInputWidget.Count; i++)
        {
            var inputBtn = mInputWidget[i] as UIBoundaryCheckHelpSubPicture;
            if (inputBtn == null) continue;

            var jsInputBtn = inputBtn.GetScript<USSimonInputBtn>();
            if (jsInputBtn == null) continue;

            // The icon position is relative to its parent, so the parent's offset is added to
            // place the overlay inside mSymbolItems.
            Vector2 position = jsInputBtn.pictureIcon.position + inputBtn.parent.position;

            mRotationIconWidget[i].relativeRect = new Rect(position.x, position.y,
                                                           jsInputBtn.pictureIcon.relativeRect.width,
                                                           jsInputBtn.pictureIcon.relativeRect.height );

            var script = inputBtn.GetScript<USSimonInputBtn>();
            mRotationIconWidget[i].LoadTexture((GSFAsset)script.textureAsset, TextureHandler, null);
            mRotationIconWidget[i].visible = true;

            script.pictureIcon.visible = false;    
        }

        for (int i = 0; i < mRotationIconWidget.Count; i++)
        {
            var nixEffect = mRotationIconWidget[i].GetScript<USMicroNixEffectScript>();
            if (nixEffect == null) continue;

            nixEffect.Start();

        }
    }

    /// <summary>
    /// Load callback for every symbol texture. It collects paths so CleanUpUI can release them.
    /// </summary>
    private void TextureHandler(object container, Texture2D texture, string path)
    {
        mPaths.Add(path);
    }

    /// <summary>
    /// Moves each overlay to its neighbour's position in the same direction RotateIcons shifted the
    /// textures, so the motion shows where each symbol went.
    /// </summary>
    private void StartNixEffectRotating(int direction)
    {
        for (int i = 0; i < mRotationIconWidget.Count; i++)
        {
            USSimonTweener tween = mRotationIconWidget[i].GetScript<USSimonTweener>();
            if (tween != null)
            {
                var from = mRotationIconWidget[i];
                var to = mRotationIconWidget[GetNextIndex(direction, i, mRotationIconWidget.Count)];
                tween.Start(from.position, to.position, mNixAnimationDuration);
            }
        }
    }

    /// <summary>
    /// Starts the shaking phase and records its start time for OnNixShakingEffect.
    /// </summary>
    private void StartNixEffectShaking()
    {
        mNixState = GameState.NixShakingEffect;
        mShakingTimePrev = Time.time;

        for (int i = 0; i < mRotationIconWidget.Count; i++)
        {
            USMicroNixEffectScript nixEffect = mRotationIconWidget[i].GetScript<USMicroNixEffectScript>();
            if (nixEffect != null)
            {
                nixEffect.Start();
                nixEffect.StartShaking();
            }
        }
    }
    /// <summary>
    /// Shifts every symbol one button round the ring: the texture at button i moves to
    /// GetNextIndex(direction, i). sequence and userSequence are remapped the same way, so the
    /// expected answer follows the symbols. With 5 buttons and direction 1, texture 4 moves to
    /// button 0 and a sequence entry of 4 becomes 0.
    /// </summary>
    private void RotateIcons(int direction)
    {
        // Textures are copied first so the loop never reads a texture it has already moved.
        List<object> inputBtnImages = new List<object>();

        foreach (UIWidget inputBtn in mInputWidget)
        {
            inputBtnImages.Add((inputBtn as UIBoundaryCheckHelpSubPicture).GetScript<USSimonInputBtn>().textureAsset);
        }

        for (int i = 0; i < mInputWidget.Count; i++)
        {
            int index = GetNextIndex(direction, i, mInputWidget.Count);
            UIBoundaryCheckHelpSubPicture inputBtn = mInputWidget[index] as UIBoundaryCheckHelpSubPicture;
            USSimonInputBtn script = inputBtn.GetScript<USSimonInputBtn>();
            script.SetSymbolTexture(inputBtnImages[i], TextureHandler);
        }

        if (sequence != null)
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                sequence[i] = GetNextIndex(direction, sequence[i], mInputWidget.Count);
            }
        }

        if (userSequence != null)
        {
            for (int i = 0; i < userSequence.Count; i++)
            {
                userSequence[i] = GetNextIndex(direction, userSequence[i], mInputWidget.Count);
            }
        }

        mNixState = GameState.NixAnimation;
        StartNixEffectRotating(direction);
    }

    private void OnNixShakingEffect()
    {
        // After mShakingDuration (3 s), stops the shaking and rotates in a random direction;
        // Random.Range(0, 2) yields 0 or 1.
        if (Time.time - mShakingTimePrev > mShakingDuration)
        {
            foreach (var icon in mRotationIconWidget)
            {
                var nixEffect = icon.GetScript<USMicroNixEffectScript>();
                if (nixEffect == null) continue;

                nixEffect.StopShaking();
            }

            mNixState = GameState.NixAnimation;
            RotateIcons(UnityEngine.Random.Range(0, 2));

            SoundManager.Instance.Play("SFX_micro_games_simon_rotate_icons", SoundManager.VolumeSource.Sounds);
        }
    }
    /// <summary>
    /// Only the two Nix states do anything here. Loading and every other value leave the disruption
    /// idle.
    /// </summary>
    private void OnNixState()
    {
        switch (mNixState)
        {
            case GameState.NixShakingEffect:
                {
                    OnNixShakingEffect();
                    break;
                }
            case GameState.NixAnimation:
                {
                    OnNixAnimation();
                    break;
                }
        }
    }

    protected override void OnNixAction()
    {
        // Overlays must exist before shaking, which acts on them.
        SetupRotationIcons();
        StartNixEffectShaking();
    }

    protected override bool isReadyForNix()
    {
        return true;
    }

    protected override void CleanUpUI()
    {
        // Releases both skins and every symbol texture loaded through TextureHandler before the
        // base cleanup.
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Simon/MicroSimon_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/MicroButtons_Texture.txt");

        foreach(var path in mPaths)
        {
            DownloadManager.Instance.ConditionalUnload(path);
        }

        base.CleanUpUI();
    }
}
