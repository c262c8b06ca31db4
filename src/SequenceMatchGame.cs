/*
 * Runs a card-swapping puzzle: a target order of icons is dealt alongside a rearranged copy, and
 * the player swaps pairs of cards until the copy matches the target. SetConfiguration reads the
 * card count and hit goal, builds the icon list and loads a layout; its callback LayoutLoaded sets
 * up the try markers and calls Reset to deal. A first click selects a card and a second click
 * swaps the two entries in userSequence at once, after which WaitAndAnimate, Animate and OnUpdate
 * slide the two widgets into each other's places before CheckWin scores the result. Each full
 * match counts a hit: enough hits win the game, and fewer re-deal. A nix action picks two cards,
 * shakes them, then swaps them through the same path, and mNoClick locks input while any swap
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SequenceMatchGame : MicroGameBehaviour
{
    /// <summary>
    /// Chooses OnUpdate's branch: Pause re-deals one second after mStopTime, AcceptInput drives a
    /// running swap, and Loading has no branch there.
    /// </summary>
    private enum GameState
    {
        Loading,
        AcceptInput,
        Pause
    }

    /// <summary>
    /// Target order of icon assets, shown on the Static-Icon widgets; Reset trims it to mNumCards
    /// entries.
    /// </summary>
    public List<object> sequence;

    /// <summary>
    /// The player's current order, shown on the Swapping-Icon widgets; slot k in widget names is
    /// index k - 1 here, and entries are compared with sequence using ==, which for object is
    /// reference equality.
    /// </summary>
    public List<object> userSequence = new List<object>();

    /// <summary>
    /// Widget name prefixes; appending a 1-based slot number gives names such as Card-3 or
    /// Swapping-Icon-3.
    /// </summary>
    private string mStaticIcon = "Static-Icon-";

    private string mSwapIcon = "Swapping-Icon-";

    private string mCardIcon = "Card-";

    /// <summary>
    /// Card set widget in use: Six for even counts, Seven for odd ones.
    /// </summary>
    private UIWidget mSet;

    private UIWidget mSetCorrect;

    private string mOddSetName = "Seven";

    private string mEvenSetName = "Six";

    /// <summary>
    /// Number of cards dealt, clamped to 6 or 7 by SetConfiguration.
    /// </summary>
    private int mNumCards;

    /// <summary>
    /// Card colours: mDefault at rest, mHighlight while selected, mYellow for a slot that holds its
    /// target icon.
    /// </summary>
    private Color mDefault = new Color(0.078f, 0.843f, 1f);

    private Color mHighlight = new Color(0.45f, 0.9f, 1f);

    private Color mYellow = new Color(1f, 1f, 0.196f);

    /// <summary>
    /// Fraction of its width a selected card grows by; each edge moves out by width * mScaleSelect
    /// / 2.
    /// </summary>
    private float mScaleSelect = 0.05f;

    /// <summary>
    /// 1-based slot of the first chosen card, or -1 when nothing is selected.
    /// </summary>
    private int selectedIdx = -1;

    /// <summary>
    /// 1-based slot of the latest clicked card, which becomes the second card of a swap.
    /// </summary>
    private int tempIdx = -1;

    /// <summary>
    /// Set while a swap or nix effect runs; MicrogameAction ignores clicks and OnNixAction defers
    /// while it is true.
    /// </summary>
    private bool mNoClick;

    /// <summary>
    /// True while OnUpdate is moving the two swapped widgets.
    /// </summary>
    private bool mSwap;

    /// <summary>
    /// Icon widgets of a swap, arranged so mSwapFirst is the one further left.
    /// </summary>
    private UIWidget mSwapFirst;

    private UIWidget mSwapSecond;

    /// <summary>
    /// Start positions of the two icons; each is also the other's destination.
    /// </summary>
    private Vector2 mSwapFirstOriginal;

    private Vector2 mSwapSecondOriginal;

    /// <summary>
    /// Slide speed in units per second.
    /// </summary>
    private float mSpeed = 300f;

    /// <summary>
    /// Card backgrounds moved along with mSwapFirst and mSwapSecond.
    /// </summary>
    private UISubPicture mSwapCardFirst;

    private UISubPicture mSwapCardSecond;

    private Vector2 mSwapCardFirstOriginal;

    private Vector2 mSwapCardSecondOriginal;

    /// <summary>
    /// Card layer read during Reset; icons sit one layer above it.
    /// </summary>
    private int mDefaultLayer;

    /// <summary>
    /// Start time for the Pause state's one-second wait.
    /// </summary>
    private float mStopTime;

    private GameState mState;

    /// <summary>
    /// Seconds the nix shaking lasts before the chosen cards are swapped.
    /// </summary>
    private float mShakingDuration = 3f;

    /// <summary>
    /// Cards picked by OnNixAction: 0-based while being chosen, 1-based once stored for the card
    /// lookups, negative when unset.
    /// </summary>
    private int mFirstTile = -1;

    private int mSecondTile = -1;

    /// <summary>
    /// Set when a nix action arrives while input is locked; OnUpdate retries it each frame until
    /// mNoClick clears.
    /// </summary>
    private bool mTriggerNixAction;

    /// <summary>
    /// Every card that Reset set up, so StopNixEffectShaking can stop the shake on all of them.
    /// </summary>
    private List<UISubPicture> mIconList = new List<UISubPicture>();

    /// <summary>
    /// True from the start of a nix action until its swap animation ends.
    /// </summary>
    private bool mNixEffect;

    private float mShakingTimePrev;

    /// <summary>
    /// True during the shaking phase; OnUpdate then skips its state handling.
    /// </summary>
    private bool mNixEffectShaking;

    /// <summary>
    /// Texture paths loaded for icons, unloaded by CleanUpUI.
    /// </summary>
    private List<string> mPaths = new List<string>();

    private void Awake()
    {
        winMessage = "WinSequenceMatchGame";
        loseMessage = "LoseSequenceMatchGame";
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // A deferred nix action runs once no swap or effect holds the input lock.
        if (mTriggerNixAction && !mNoClick)
        {
            OnNixAction();
        }
        // Shaking replaces all other per-frame work until OnNixEffectShaking hands off to the
        // swap.
        if (mNixEffectShaking)
        {
            OnNixEffectShaking();
            return;
        }
        switch (mState)
        {
        case GameState.Pause:
            if ((double)(Time.time - mStopTime) >= 1.0)
            {
                Reset();
            }
            break;
        case GameState.AcceptInput:
            if (mSwap)
            {
                // Example: at 300 units per second and a 0.02 s frame, each widget moves 6 units.
                float step = mSpeed * Time.deltaTime;
                // WaitAndAnimate orders the pair so the first widget starts on the left; it moves
                // right while the second moves left.
                if (mSwapFirstOriginal.x < mSwapSecondOriginal.x)
                {
                    float firstX = mSwapFirst.position.x + step;
                    // Overshoot snaps exactly to the destination, which lets the equality test
                    // below detect the end of the slide.
                    if (firstX >= mSwapSecondOriginal.x)
                    {
                        mSwapFirst.position = mSwapSecondOriginal;
                        mSwapCardFirst.position = mSwapCardSecondOriginal;
                    }
                    else
                    {
                        mSwapFirst.position = new Vector2(firstX, mSwapFirst.position.y);
                        mSwapCardFirst.position = new Vector2(mSwapCardFirst.position.x + step, mSwapCardFirst.position.y);
                    }
                    float secondX = mSwapSecond.position.x - step;
                    if (secondX <= mSwapFirstOriginal.x)
                    {
                        mSwapSecond.position = mSwapFirstOriginal;
                        mSwapCardSecond.position = mSwapCardFirstOriginal;
                    }
                    else
                    {
                        mSwapSecond.position = new Vector2(secondX, mSwapSecond.position.y);
                        mSwapCardSecond.position = new Vector2(mSwapCardSecond.position.x - step, mSwapCardSecond.position.y);
                    }
                }
                // Both widgets have reached each other's start point, so the swap is finished.
                if (mSwapFirst.position == mSwapSecondOriginal && mSwapSecond.position == mSwapFirstOriginal && mSwap)
                {
                    mSwap = false;
                    // A swap made by the nix action ends its tint and unlocks input here.
                    if (mNixEffect)
                    {
                        StopNixEffectTint();
                        StopNixEffect();
                    }
                    // Restore resting layers: cards at mDefaultLayer, icons one above.
                    mSwapCardSecond.layer = (mSwapCardFirst.layer = mDefaultLayer);
                    mSwapFirst.layer = (mSwapSecond.layer = mDefaultLayer + 1);
                    // selectedIdx and tempIdx still name the swapped slots here; CheckWin reads
                    // them before clearing the selection.
                    WholeAnimation(selectedIdx);
                    WholeAnimation(tempIdx);
                    CheckWin();
                }
            }
            break;
        }
    }

    public void SetConfiguration(IMicrogameConfiguration pconfig)
    {
        // Any other configuration type leaves the game unconfigured.
        SequenceMatchGameConfiguration sequenceMatchGameConfiguration = pconfig as SequenceMatchGameConfiguration;
        if (sequenceMatchGameConfiguration == null)
        {
            return;
        }
        mAudioBGM = sequenceMatchGameConfiguration.audio_bgm;
        // Example: a configured 5 becomes 6 and 9 becomes 7, matching the Six and Seven card sets.
        mNumCards = Mathf.Clamp(sequenceMatchGameConfiguration.numCards, 6, 7);
        // A goal below 1 is raised to 1.
        mHitsRequired = ((sequenceMatchGameConfiguration.numHitsToWin >= 1) ? sequenceMatchGameConfiguration.numHitsToWin : 1);
        mInstruction = sequenceMatchGameConfiguration.instruction;
        // Must follow the mNumCards assignment, since the icon list is built with that count.
        GetIconsList();
        // Prefer the layout named by the configuration, otherwise load the bundled swapping
        // layout; LayoutLoaded continues setup either way.
        if (Layouts != null && Layouts.Count > 0 && !string.IsNullOrEmpty(Layouts[0].fullUrl))
        {
            DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode), null, true, false);
        }
        else
        {
            DownloadManager.LoadAsset("UI/Layouts/Task/MicroSwapping_Layout.txt", LayoutLoaded, typeof(TreeNode), null, true);
        }
    }

    public void LayoutLoaded(string path, object treeNode, object windowType)
    {
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            SetBGM();
        }
        // Builds the UI from the loaded tree before any widget lookup below.
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroSwapping_Layout");
        AdjustToCenter();
        ChangeInstructionText();
        UIWidget tries = microgameWidget.FindWidget("Tries", true);
        if (tries != null)
        {
            UIWidget tryWidget = null;
            int tryNumber = 1;
            // Walks Try 1, Try 2 and so on until a name is missing. The post-increment compares
            // the current number, so with mHitsRequired 2 and three try widgets, Try 1 and Try 2
            // show their blank and get a point image while Try 3's blank is hidden.
            while ((tryWidget = tries.FindWidget("Try " + tryNumber, true)) != null)
            {
                UIWidget blank = tryWidget.FindWidget("Blank", true);
                if (tryNumber++ <= mHitsRequired)
                {
                    if (blank != null)
                    {
                        blank.visible = true;
                    }
                    AddPointImage(tryWidget);
                }
                else if (blank != null)
                {
                    blank.visible = false;
                }
            }
        }
        InitEffects();
        // Deals the first round; needs microgameWidget, found above.
        Reset();
    }

    private void Reset()
    {
        // Shuffle works in place; the trim then keeps mNumCards entries, which changes nothing on
        // later rounds when the list already has that length.
        sequence = Shuffle(sequence);
        sequence.RemoveRange(mNumCards, sequence.Count - mNumCards);
        userSequence.Clear();
        userSequence.AddRange(sequence);
        // Replaces userSequence with a new rearranged list built from the copy just made.
        userSequence = ReShuffle(userSequence);
        // 6 cards use the Six set and 7 the Seven set.
        mSet = microgameWidget.FindWidget(mOddSetName);
        if (mNumCards % 2 == 0)
        {
            mSet = microgameWidget.FindWidget(mEvenSetName);
        }
        mSet.visible = true;
        // Each slot k (1-based in names) gets its card set up, the target icon sequence[k - 1] and
        // the player's icon userSequence[k - 1].
        for (int i = 0; i < sequence.Count; i++)
        {
            UISubPicture uISubPicture = mSet.FindWidget(mCardIcon + (i + 1)) as UISubPicture;
            uISubPicture.backColor = mDefault;
            uISubPicture.visible = true;
            // Every card click goes through MicrogameAction, which reads the slot from the widget
            // under the mouse.
            uISubPicture.AddScript<USEvent>().OnMouseDownEvent = delegate
            {
                MicrogameAction();
            };
            // Icons are placed one layer above this card layer so they draw over the cards.
            mDefaultLayer = uISubPicture.layer;
            uISubPicture.AddScript<USMicroNixEffectScript>();
            mIconList.Add(uISubPicture);
            UIPicture uIPicture = mSet.FindWidget(mStaticIcon + (i + 1)) as UIPicture;
            // Elements are cast to GSFAsset, so the entries in sequence must be of that type;
            // TextureHandler records each loaded path.
            uIPicture.LoadTexture((GSFAsset)sequence[i], TextureHandler, null);
            uIPicture.visible = true;
            uIPicture.layer = mDefaultLayer + 1;
            uIPicture = (mSet.FindWidget(mSwapIcon + (i + 1)) as UIPicture);
            uIPicture.LoadTexture((GSFAsset)userSequence[i], TextureHandler, null);
            uIPicture.visible = true;
            uIPicture.layer = mDefaultLayer + 1;
        }
        mState = GameState.AcceptInput;
    }

    /// <summary>
    /// Collects texture paths for CleanUpUI to unload.
    /// </summary>
    private void TextureHandler(object container, Texture2D texture, string path)
    {
        mPaths.Add(path);
    }

    private void MicrogameAction()
    {
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_select"), SoundManager.VolumeSource.Sounds);
        if (mNoClick)
        {
            return;
        }
        // The slot number is the last character of the clicked widget's name, e.g. Card-4 gives 4;
        // one digit covers the 6 or 7 slots.
        tempIdx = int.Parse(UIManager.Instance.widgetUnderMouse.name.Substring(UIManager.Instance.widgetUnderMouse.name.Count() - 1));
        // Clicking the selected card again deselects it: it shrinks back and turns yellow if its
        // slot already matches, otherwise default.
        if (tempIdx == selectedIdx && selectedIdx != -1)
        {
            UISubPicture uISubPicture = mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture;
            float difference = (uISubPicture.region.right.mAbsolute - uISubPicture.region.left.mAbsolute) * mScaleSelect / 2f;
            ScaleSubpicture(uISubPicture, 0f - difference);
            if (sequence[selectedIdx - 1] == userSequence[selectedIdx - 1])
            {
                uISubPicture.backColor = mYellow;
            }
            else
            {
                uISubPicture.backColor = mDefault;
            }
            selectedIdx = -1;
            return;
        }
        if (selectedIdx != -1)
        {
            if (selectedIdx == tempIdx)
            {
                return;
            }
            // The lists are swapped immediately and input stays locked until CheckWin; the widgets
            // follow after the 0.3 s delay in WaitAndAnimate.
            mNoClick = true;
            object value = userSequence[selectedIdx - 1];
            userSequence[selectedIdx - 1] = userSequence[tempIdx - 1];
            userSequence[tempIdx - 1] = value;
            UISubPicture secondCard = mSet.FindWidget(mCardIcon + tempIdx) as UISubPicture;
            float difference = (secondCard.region.right.mAbsolute - secondCard.region.left.mAbsolute) * mScaleSelect / 2f;
            ScaleSubpicture(secondCard, difference);
            secondCard.backColor = mHighlight;
            SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_items_move"), SoundManager.VolumeSource.Sounds);
            StartCoroutine("WaitAndAnimate", 0.3f);
        }
        else
        {
            // First pick: enlarge by mScaleSelect and highlight. Example: a 100-wide card gets
            // difference 2.5 and becomes 105 wide.
            selectedIdx = tempIdx;
            UISubPicture selectedCard = mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture;
            float difference = (selectedCard.region.right.mAbsolute - selectedCard.region.left.mAbsolute) * mScaleSelect / 2f;
            ScaleSubpicture(selectedCard, difference);
            selectedCard.backColor = mHighlight;
        }
    }

    /// <summary>
    /// Scores a finished swap. Reads selectedIdx and tempIdx, so it must run before the selection
    /// is cleared at its end.
    /// </summary>
    private void CheckWin()
    {
        bool anyCorrect = false;
        // Each swapped slot that now holds its target icon flashes and later turns yellow.
        if (sequence[selectedIdx - 1] == userSequence[selectedIdx - 1])
        {
            anyCorrect = true;
            Flash(selectedIdx);
        }
        if (sequence[tempIdx - 1] == userSequence[tempIdx - 1])
        {
            anyCorrect = true;
            Flash(tempIdx);
        }
        if (anyCorrect)
        {
            StartCoroutine("PlayCorrectSound", 0.2f);
        }
        else
        {
            StartCoroutine("PlayIncorrectSound", 0.2f);
        }
        selectedIdx = -1;
        // Input unlocks here after every manual or nix swap.
        mNoClick = false;
        // A full match counts a hit. Example with mHitsRequired 2: the first solve re-deals
        // through PlayAgainSequence, the second starts the win sequence.
        if (sequence.SequenceEqual(userSequence))
        {
            OnHit();
            if (hitsEarned >= mHitsRequired)
            {
                StartCoroutine("PlayWinSequence");
                StartGoodJobSequence();
                if (!string.IsNullOrEmpty(mAudioBGM))
                {
                    RemoveBGM();
                }
            }
            else
            {
                StartCoroutine("PlayAgainSequence");
            }
        }
    }

    /// <summary>
    /// Builds the target list only when none was supplied, falling back to a default icon when no
    /// random one is returned.
    /// </summary>
    private void GetIconsList()
    {
        if (sequence != null)
        {
            return;
        }
        sequence = new List<object>();
        for (int i = 0; i < mNumCards; i++)
        {
            object obj = GetRandomIconUrl();
            if (obj == null)
            {
                obj = GetDefaultIconUrl();
            }
            sequence.Add(obj);
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle done in place; the same list object is returned.
    /// </summary>
    private List<object> Shuffle(List<object> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            int index = random.Next(i + 1);
            object value = list[index];
            list[index] = list[i];
            list[i] = value;
        }
        return list;
    }

    /// <summary>
    /// Builds a rearranged copy of list, leaving list itself unchanged.
    /// </summary>
    private List<object> ReShuffle(List<object> list)
    {
        System.Random random = new System.Random();
        List<object> shuffled = new List<object>();
        shuffled.AddRange(list);
        List<object> candidates = new List<object>();
        candidates.AddRange(list);
        candidates.RemoveAt(0);
        // Fills slots from the last down to 1 with elements taken from other positions, and keeps
        // list[i] out of the candidates for its own slot.
        for (int i = list.Count - 1; i > 0; i--)
        {
            bool wasCandidate = false;
            if (candidates.Contains(list[i]))
            {
                wasCandidate = true;
                candidates.Remove(list[i]);
            }
            int index = random.Next(candidates.Count - 1);
            shuffled[i] = candidates[index];
            candidates.Remove(candidates[index]);
            if (wasCandidate)
            {
                candidates.Add(list[i]);
            }
        }
        // Slot 0 is filled last: it takes the value of a random slot from 1 to Count - 1, and that
        // slot receives list[0].
        int swapIndex = random.Next(1, list.Count);
        shuffled[0] = shuffled[swapIndex];
        shuffled[swapIndex] = list[0];
        return shuffled;
    }

    /// <summary>
    /// Runs after the highlight delay: resolves the two slots' icons and cards, puts the left one
    /// first, returns both cards to rest and starts the slide.
    /// </summary>
    private IEnumerator WaitAndAnimate(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        mSwapFirst = mSet.FindWidget(mSwapIcon + selectedIdx);
        mSwapSecond = mSet.FindWidget(mSwapIcon + tempIdx);
        mSwapCardFirst = (mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture);
        mSwapCardSecond = (mSet.FindWidget(mCardIcon + tempIdx) as UISubPicture);
        // OnUpdate only moves the first widget rightward, so the pair is reordered when the second
        // starts further left.
        if (mSwapSecond.position.x < mSwapFirst.position.x)
        {
            mSwapFirst = mSet.FindWidget(mSwapIcon + tempIdx);
            mSwapSecond = mSet.FindWidget(mSwapIcon + selectedIdx);
            mSwapCardFirst = (mSet.FindWidget(mCardIcon + tempIdx) as UISubPicture);
            mSwapCardSecond = (mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture);
        }
        mSwapCardFirst.backColor = mDefault;
        float difference = (mSwapCardFirst.region.right.mAbsolute - mSwapCardFirst.region.left.mAbsolute) * mScaleSelect / 2f;
        ScaleSubpicture(mSwapCardFirst, 0f - difference);
        mSwapCardSecond.backColor = mDefault;
        difference = (mSwapCardSecond.region.right.mAbsolute - mSwapCardSecond.region.left.mAbsolute) * mScaleSelect / 2f;
        ScaleSubpicture(mSwapCardSecond, 0f - difference);
        Animate();
    }

    /// <summary>
    /// Records both start points and exchanges widget names, so after the slide Card-k and
    /// Swapping-Icon-k again name whatever sits in slot k, matching userSequence.
    /// </summary>
    private void Animate()
    {
        mSwapFirstOriginal = mSwapFirst.position;
        mSwapSecondOriginal = mSwapSecond.position;
        string name = mSwapSecond.name;
        mSwapSecond.name = mSwapFirst.name;
        mSwapFirst.name = name;
        mSwapCardFirstOriginal = mSwapCardFirst.position;
        mSwapCardSecondOriginal = mSwapCardSecond.position;
        name = mSwapCardSecond.name;
        mSwapCardSecond.name = mSwapCardFirst.name;
        mSwapCardFirst.name = name;
        // Stacks the moving pieces: second card, second icon, first card, first icon, each one
        // layer higher, so the first pair crosses over the second.
        mSwapCardSecond.layer++;
        mSwapSecond.layer = mSwapCardSecond.layer + 1;
        mSwapCardFirst.layer = mSwapSecond.layer + 1;
        mSwapFirst.layer = mSwapCardFirst.layer + 1;
        // OnUpdate performs the movement from here on.
        mSwap = true;
    }

    /// <summary>
    /// Moves left and top by -difference and right and bottom by +difference, so a positive value
    /// enlarges the region and a negative one shrinks it; the region is then flagged dirty.
    /// </summary>
    private void ScaleSubpicture(UIWidget picture, float difference)
    {
        picture.region.left.mAbsolute -= difference;
        picture.region.right.mAbsolute += difference;
        picture.region.top.mAbsolute -= difference;
        picture.region.bottom.mAbsolute += difference;
        picture.region.SetDirty();
    }

    /// <summary>
    /// Bounces a slot: the card grows, tints and returns, the icon grows and returns, then each
    /// bobs.
    /// </summary>
    private void WholeAnimation(int index)
    {
        UISubPicture card = mSet.FindWidget(mCardIcon + index) as UISubPicture;
        UIPicture icon = mSet.FindWidget(mSwapIcon + index) as UIPicture;
        if (card != null || icon != null)
        {
            StartCoroutine("ScaleAndColor", card);
            StartCoroutine("Scale", icon);
        }
    }

    /// <summary>
    /// scale runs 2, 4, 6 then 4, 2, 0: three steps grow each edge by 2 and three shrink it by 2,
    /// so the size ends where it began. The colour moves toward yellow at 0.4, 0.8 and 1.2, which
    /// Color.Lerp clamps to 1, then back at 0.2, 0.6 and 1.0, ending at mDefault.
    /// </summary>
    private IEnumerator ScaleAndColor(UISubPicture picture)
    {
        float scale = 0f;
        while (scale < 5f)
        {
            scale += 2f;
            Color c = Color.Lerp(mDefault, mYellow, scale / 5f);
            yield return new WaitForSeconds(0.01f);
            picture.backColor = c;
            ScaleSubpicture(picture, 2f);
        }
        while (scale > 0f)
        {
            scale -= 2f;
            Color c = Color.Lerp(mYellow, mDefault, (5f - scale) / 5f);
            yield return new WaitForSeconds(0.01f);
            picture.backColor = c;
            ScaleSubpicture(picture, -2f);
        }
        StartCoroutine("MoveSubPicture", picture);
    }

    /// <summary>
    /// Same three-up, three-down stepping as ScaleAndColor, with 1.5 per edge and no colour change.
    /// </summary>
    private IEnumerator Scale(UIPicture picture)
    {
        float scale = 0f;
        while (scale < 5f)
        {
            scale += 2f;
            yield return new WaitForSeconds(0.01f);
            ScaleSubpicture(picture, 1.5f);
        }
        while (scale > 0f)
        {
            scale -= 2f;
            yield return new WaitForSeconds(0.01f);
            ScaleSubpicture(picture, -1.5f);
        }
        StartCoroutine("MoveSubPicture", picture);
    }

    /// <summary>
    /// Offsets y by 2, then 4 below the start, then back to 2 and 0, ending at initPos; each step
    /// waits at least 0.01 s.
    /// </summary>
    private IEnumerator MoveSubPicture(UIWidget picture)
    {
        Vector2 initPos = picture.position;
        float pixel = 0f;
        while (pixel < 4f)
        {
            pixel += 2f;
            yield return new WaitForSeconds(0.01f);
            picture.position = new Vector2(initPos.x, initPos.y - pixel);
        }
        while (pixel > 0f)
        {
            pixel -= 2f;
            yield return new WaitForSeconds(0.01f);
            picture.position = new Vector2(initPos.x, initPos.y - pixel);
        }
    }

    /// <summary>
    /// Shows the Glowing overlay for a slot when present; FlashOut hides it and marks the card
    /// yellow.
    /// </summary>
    private void Flash(int index)
    {
        UIWidget uIWidget = mSet.FindWidget("Glowing" + index);
        if (uIWidget != null)
        {
            uIWidget.visible = true;
            StartCoroutine("FlashOut", index);
        }
    }

    private IEnumerator PlayCorrectSound(float dtime)
    {
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_items_move_chimes"), SoundManager.VolumeSource.Sounds, false);
        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator PlayIncorrectSound(float dtime)
    {
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_minor_failure"), SoundManager.VolumeSource.Sounds, false);
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Hides the glow 0.3 s after Flash, then after another 0.3 s sets the card yellow as a solved
    /// slot.
    /// </summary>
    private IEnumerator FlashOut(int index)
    {
        yield return new WaitForSeconds(0.3f);
        UIWidget uIWidget = mSet.FindWidget("Glowing" + index);
        if (uIWidget != null)
        {
            uIWidget.visible = false;
        }
        yield return new WaitForSeconds(0.3f);
        UISubPicture uISubPicture = mSet.FindWidget(mCardIcon + index) as UISubPicture;
        if (uISubPicture != null)
        {
            uISubPicture.backColor = mYellow;
        }
    }

    /// <summary>
    /// Steps x from 0 to mNumCards, one every 0.1 s, bouncing and flashing each slot; with 6 cards
    /// that is 7 steps.
    /// </summary>
    private IEnumerator PlayWinSequence()
    {
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_checkmark"), SoundManager.VolumeSource.Sounds, false);
        int x = 0;
        while (x <= mNumCards)
        {
            yield return new WaitForSeconds(0.1f);
            WholeAnimation(x);
            Flash(x);
            x++;
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Same bounce pass without flashes, then Reset deals a new round for the next hit.
    /// </summary>
    private IEnumerator PlayAgainSequence()
    {
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_checkmark"), SoundManager.VolumeSource.Sounds, false);
        int x = 0;
        while (x <= mNumCards)
        {
            yield return new WaitForSeconds(0.1f);
            WholeAnimation(x);
            x++;
        }
        yield return new WaitForSeconds(0.1f);
        Reset();
    }

    /// <summary>
    /// Stops the background music before the base close.
    /// </summary>
    public override void CloseMG()
    {
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            RemoveBGM();
        }
        base.CloseMG();
    }

    /// <summary>
    /// Swap driven by the nix effect, with 1-based slots: clears any manual selection, highlights
    /// both cards, swaps their userSequence entries and starts the same animation as a manual swap.
    /// </summary>
    private void SwapPositions(int first, int second)
    {
        UISubPicture uISubPicture = null;
        float difference = 0f;
        if (selectedIdx != -1)
        {
            uISubPicture = (mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture);
            difference = (uISubPicture.region.right.mAbsolute - uISubPicture.region.left.mAbsolute) * mScaleSelect / 2f;
            ScaleSubpicture(uISubPicture, 0f - difference);
            uISubPicture.backColor = mDefault;
        }
        selectedIdx = first;
        tempIdx = second;
        uISubPicture = (mSet.FindWidget(mCardIcon + selectedIdx) as UISubPicture);
        difference = (uISubPicture.region.right.mAbsolute - uISubPicture.region.left.mAbsolute) * mScaleSelect / 2f;
        ScaleSubpicture(uISubPicture, difference);
        uISubPicture.backColor = mHighlight;
        mNoClick = true;
        object value = userSequence[selectedIdx - 1];
        userSequence[selectedIdx - 1] = userSequence[tempIdx - 1];
        userSequence[tempIdx - 1] = value;
        UISubPicture secondCard = mSet.FindWidget(mCardIcon + tempIdx) as UISubPicture;
        difference = (secondCard.region.right.mAbsolute - secondCard.region.left.mAbsolute) * mScaleSelect / 2f;
        ScaleSubpicture(secondCard, difference);
        secondCard.backColor = mHighlight;
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_items_move"), SoundManager.VolumeSource.Sounds, false);
        StartCoroutine("WaitAndAnimate", 0.3f);
    }

    /// <summary>
    /// Nix is offered only when userSequence is fully dealt and at least one slot already matches
    /// by reference.
    /// </summary>
    protected override bool isReadyForNix()
    {
        if (sequence == null || userSequence == null || userSequence.Count != sequence.Count)
        {
            return false;
        }
        for (int i = 0; i < sequence.Count; i++)
        {
            if (sequence[i] == userSequence[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks up the first nix card; a negative mFirstTile means none.
    /// </summary>
    private UISubPicture GetFirstCard()
    {
        if (mFirstTile < 0)
        {
            return null;
        }
        return mSet.FindWidget(mCardIcon + mFirstTile) as UISubPicture;
    }

    private UISubPicture GetSecondCard()
    {
        if (mSecondTile < 0)
        {
            return null;
        }
        return mSet.FindWidget(mCardIcon + mSecondTile) as UISubPicture;
    }

    /// <summary>
    /// Starts the nix tint on each chosen card that has the effect script Reset attached.
    /// </summary>
    private void StartNixEffectTint()
    {
        UISubPicture firstCard = GetFirstCard();
        if (firstCard != null)
        {
            USMicroNixEffectScript script = firstCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.Start();
            }
        }
        UISubPicture secondCard = GetSecondCard();
        if (secondCard != null)
        {
            USMicroNixEffectScript script = secondCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.Start();
            }
        }
    }

    private void StopNixEffectTint()
    {
        UISubPicture firstCard = GetFirstCard();
        if (firstCard != null)
        {
            USMicroNixEffectScript script = firstCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.Stop();
            }
        }
        UISubPicture secondCard = GetSecondCard();
        if (secondCard != null)
        {
            USMicroNixEffectScript script = secondCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.Stop();
            }
        }
    }

    /// <summary>
    /// Starts the shake on both chosen cards, locks input and records the start time.
    /// </summary>
    private void StartNixEffectShaking()
    {
        UISubPicture firstCard = GetFirstCard();
        if (firstCard != null)
        {
            USMicroNixEffectScript script = firstCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.StartShaking();
            }
        }
        UISubPicture secondCard = GetSecondCard();
        if (secondCard != null)
        {
            USMicroNixEffectScript script = secondCard.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.StartShaking();
            }
        }
        mNoClick = true;
        mNixEffect = true;
        mShakingTimePrev = Time.time;
    }

    /// <summary>
    /// Stops shaking on every card, then lets OnUpdate return to its normal state handling.
    /// </summary>
    private void StopNixEffectShaking()
    {
        foreach (UISubPicture mIcon in mIconList)
        {
            USMicroNixEffectScript script = mIcon.GetScript<USMicroNixEffectScript>();
            if (script != null)
            {
                script.StopShaking();
            }
        }
        mNixEffectShaking = false;
    }

    /// <summary>
    /// After mShakingDuration (3 s) the chosen cards are swapped; mNixEffect stays set, so OnUpdate
    /// ends the tint and unlocks input when the slide completes.
    /// </summary>
    private void OnNixEffectShaking()
    {
        if (Time.time - mShakingTimePrev > mShakingDuration)
        {
            StopNixEffectShaking();
            SwapPositions(mFirstTile, mSecondTile);
            SoundManager.Instance.Play("SFX_micro_game_swap_after_nix_swapping", SoundManager.VolumeSource.Sounds, null);
        }
    }

    /// <summary>
    /// Clears the nix state and unlocks input; the negative tile values make both card lookups
    /// return null.
    /// </summary>
    private void StopNixEffect()
    {
        mNixEffect = false;
        mNoClick = false;
        mFirstTile = -1;
        mSecondTile = -2;
    }

    /// <summary>
    /// Picks two cards for the nix to swap so that the swap leaves neither slot matching; while
    /// input is locked the action is deferred instead.
    /// </summary>
    protected override void OnNixAction()
    {
        if (!mNoClick)
        {
            mTriggerNixAction = false;
            List<int> list = new List<int>();
            // Collect the 0-based slots whose icon already matches.
            for (int i = 0; i < sequence.Count; i++)
            {
                if (sequence[i] == userSequence[i])
                {
                    list.Add(i);
                }
            }
            // No match: retry random distinct pairs until neither icon would match the other's
            // slot after the swap.
            if (list.Count == 0)
            {
                while (true)
                {
                    mSecondTile = UnityEngine.Random.Range(0, sequence.Count);
                    mFirstTile = UnityEngine.Random.Range(0, sequence.Count);
                    if (mSecondTile != mFirstTile && userSequence[mSecondTile] != sequence[mFirstTile] && userSequence[mFirstTile] != sequence[mSecondTile])
                    {
                        break;
                    }
                }
            }
            else if (list.Count == 1)
            {
                // One match: that slot is broken by swapping in an icon that is not its target.
                mFirstTile = list[0];
                do
                {
                    mSecondTile = UnityEngine.Random.Range(0, sequence.Count);
                }
                while (mSecondTile == mFirstTile || userSequence[mSecondTile] == sequence[mFirstTile]);
            }
            else
            {
                // Several matches: two distinct matching slots are swapped, which breaks both when
                // their icons differ.
                mFirstTile = list[UnityEngine.Random.Range(0, list.Count)];
                do
                {
                    mSecondTile = list[UnityEngine.Random.Range(0, list.Count)];
                }
                while (mSecondTile == mFirstTile);
            }
            // Convert to the 1-based slot numbers used by card names and SwapPositions.
            mFirstTile++;
            mSecondTile++;
            mNixEffect = true;
            mNixEffectShaking = true;
            mShakingTimePrev = Time.time;
            StartNixEffectTint();
            StartNixEffectShaking();
        }
        else
        {
            mTriggerNixAction = true;
        }
    }

    /// <summary>
    /// Releases the swapping skins and every icon texture recorded by TextureHandler before base
    /// cleanup.
    /// </summary>
    protected override void CleanUpUI()
    {
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Swapping/MicroSwapping_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Task/Swapping/MicroButtons_Texture.txt");
        foreach (string mPath in mPaths)
        {
            DownloadManager.Instance.ConditionalUnload(mPath);
        }
        base.CleanUpUI();
    }
}
