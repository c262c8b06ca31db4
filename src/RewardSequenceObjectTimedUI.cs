/*
 * A reward-sequence step that shows a copied "new" version of a UI layout and tweens one named
 * widget's position and size over a timed animation. The constructor reads its settings from a
 * TreeNode, finds the enclosing root widget and requests the copied layout once per layout name.
 * PreloadAsset merges that layout into the UI and counts completed loads before the queue may run.
 * Begin resolves the start and final rects and starts the optional script, whose FinishScript
 * callback creates a timer object that calls Update. Update interpolates the widget and, near the
 * end, ends the step; AnimEnded and CleanUpUIIfNeeded then hide the widget or destroy the copy,
 * using static maps shared by all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardSequenceObjectTimedUI : RewardSequenceBaseObject {
    /// <summary>
    /// Parsed case-insensitively from the PositionTween and SizeTween tags; when a tag is absent
    /// the enum's zero value is used.
    /// </summary>
    private TweenInterpolation.TweenType mPositionTweenType;
    private TweenInterpolation.TweenType mSizeTweenType;
    private Rect mOriginalRect;
    /// <summary>
    /// For positions, x and y are fractions of the screen size divided by resolutionScale, and z
    /// and w are added pixel offsets. For sizes, x and y are scale factors and z and w are pixel
    /// additions. An all-zero vector means "not configured" and is replaced with defaults in
    /// SetWidget.
    /// </summary>
    private Vector4 mStartSize = Vector4.zero;
    private Vector4 mStartPosition = Vector4.zero;
    private Vector4 mFinalSize = Vector4.zero;
    private Vector4 mFinalPosition = Vector4.zero;
    private string mLayoutURL = string.Empty;
    private float mAnimLength = 1.0f;
    private string mMainString = string.Empty;
    private string mType = string.Empty;
    /// <summary>
    /// -100 means "leave the layer alone"; Update only applies mLayer when it differs from this
    /// value.
    /// </summary>
    private int mLayer = -100;
    /// <summary>
    /// Name of the nearest ancestor whose name contains "root", with a trailing "new" removed;
    /// appending "new" gives the copied layout's root.
    /// </summary>
    private string mActualRoot = string.Empty;
    /// <summary>
    /// Used only on the resizable-parent path of Update. The scale is captured once, on the first
    /// frame.
    /// </summary>
    private Vector2 mPreviousSize = Vector2.zero;
    private Vector2 mPreviousRect = Vector2.zero;
    private RewardSequenceBaseScript mScript;
    private GameObject mAnimObject;
    /// <summary>
    /// Set after the first frame that positions the widget. Update only makes the widget visible
    /// once this is true, so the widget never appears at its stale rect.
    /// </summary>
    private bool mInitialPos;
    private bool mBlocking;
    /// <summary>
    /// One-shot guard so the end-of-animation branch in Update runs once.
    /// </summary>
    private bool ended;
   
    /// <summary>
    /// Becomes false after the frame where progress reaches 1, so one final frame is applied at
    /// exactly 1 and tweening stops after it.
    /// </summary>
    private bool continueUpdate = true;

    /// <summary>
    /// Child tags that match none of the cases are ignored. Each matching tag overwrites the value
    /// set by any earlier tag of the same kind.
    /// </summary>
    public RewardSequenceObjectTimedUI(TreeNode treeNode, string pName) : base(treeNode, pName) {
        if(treeNode.hasChildren) {
            foreach(TreeNode node in treeNode.children) {
                if(node.TagIs("Layout"))
                    mLayoutURL = node.AsString();
                else if(node.TagIs("RootName"))
                    mRootName = node.AsString();
                else if(node.TagIs("Script")) {
                    try {
                        // The type name comes from config. If the name cannot be resolved or
                        // creation throws, the error is logged and mScript stays null. A type that
                        // isn't a RewardSequenceBaseScript also leaves null, through the "as"
                        // cast.
                        mScript = Activator.CreateInstance(Type.GetType(node.AsString())) as RewardSequenceBaseScript;
                    }
                    catch(Exception e) {
                        Debug.Log("Error while creating class instance: " + e.Message);
                    }
                }
                else if(node.TagIs("PositionTween"))
                    mPositionTweenType = (TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), node.AsString(), true);
                else if(node.TagIs("SizeTween"))
                    mSizeTweenType = (TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), node.AsString(), true);
                else if(node.TagIs("TimeDuration"))
                    mAnimLength = node.AsFloat();
                else if(node.TagIs("StartPosition"))
                    mStartPosition = node.AsVector4();
                else if(node.TagIs("StartSize"))
                    mStartSize = node.AsVector4();
                else if(node.TagIs("FinalPosition"))
                    mFinalPosition = node.AsVector4();
                else if(node.TagIs("FinalSize"))
                    mFinalSize = node.AsVector4();
                else if(node.TagIs("String"))
                    mMainString = node.AsString();
                else if(node.TagIs("Type"))
                    mType = node.AsString();
                else if(node.TagIs("Layer"))
                    mLayer = node.AsInt();
                else if(node.TagIs("Blocking"))
                    mBlocking = node.AsBool();
            }
        }

        // Climbs from the configured widget to the first ancestor whose name contains "root".
        // Matching uses Contains, so any name containing that text qualifies.
        UIWidget root = UIManager.Instance.root.FindWidget(mRootName);
        UIWidget widget = root;

        while(widget != null && !widget.name.Contains("root"))
            widget = widget.parent;

        if(widget != null) {
            mActualRoot = widget.name;
        }

        // The last three characters are cut off on the assumption that "new" is the suffix, so
        // "rewardrootnew" becomes "rewardroot".
        if(mActualRoot.Contains("new")) {
            mActualRoot = mActualRoot.Substring(0, mActualRoot.Length - 3);
        }

        root = UIManager.Instance.root.FindWidget(mActualRoot + "new");

        // The last four characters (for example ".txt") are dropped and "new.txt" is appended, so
        // "ui/reward.txt" becomes "ui/rewardnew.txt". The path must be at least four characters
        // long. The shared layoutNames list ensures that only the first instance using a layout
        // requests it, and that instance's PreloadAsset handles it.
        if(!layoutNames.Contains(mLayoutURL.Substring(0, mLayoutURL.Length - 4) + "new.txt")) {
            DownloadManager.LoadAsset(mLayoutURL.Substring(0, mLayoutURL.Length - 4) + "new.txt",
            PreloadAsset, typeof(TreeNode));
            layoutNames.Add(mLayoutURL.Substring(0, mLayoutURL.Length - 4) + "new.txt");
        }
    }

    /// <summary>
    /// Static and keyed by widget name, so every step that animates the same widget shares the
    /// first rect recorded for it.
    /// </summary>
    public static Dictionary<string, Rect> mSavedRects = new Dictionary<string, Rect>();
    public static Dictionary<string, Rect> mSavedRelRects = new Dictionary<string, Rect>();
    public static List<string> layoutNames = new List<string>();

    /// <summary>
    /// Counts completed layout loads across all instances. PreloadAsset resets it after the third
    /// load, and Stop resets it as well.
    /// </summary>
    private static int loaded = 0;

    /// <summary>
    /// Walks up from the widget's parent, stopping at the first UIFrame, and returns the first
    /// USResizableOwner it finds, or null. The copied root and the widget must both exist.
    /// </summary>
    private USResizableOwner GetParentResizable() {
        UIWidget widget = UIManager.Instance.root.FindWidget(mActualRoot + "new").FindWidget(mRootName).parent;

        while(widget != null && !(widget is UIFrame)) {
            if(widget.scripts != null && widget.GetScript<USResizableOwner>() != null) {
                return widget.GetScript<USResizableOwner>();
            }

            widget = widget.parent;
        }

        return null;
    }

    /// <summary>
    /// Same walk as GetParentResizable, but returns only whether an owner exists.
    /// </summary>
    private bool IsParentResizable() {
        UIWidget widget = UIManager.Instance.root.FindWidget(mActualRoot + "new").FindWidget(mRootName).parent;

        while(widget != null && !(widget is UIFrame)) {
            if(widget.scripts != null && widget.GetScript<USResizableOwner>() != null) {
                return true;
            }

            widget = widget.parent;
        }

        return false;
    }

    /// <summary>
    /// Returns early while the async manager is stopped. base.Begin may set mSkip, which also ends
    /// the call here.
    /// </summary>
    public override void Begin() {
        if(RewardSequenceAsyncManager.Instance.mStopped)
            return;

        base.Begin();
        if(mSkip) {
            return;
        }

        // Registers this step as the manager's current queued object before any ending logic runs.
        RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;

        if(mBlocking) {
            RewardSequenceAsyncManager.Instance.popupOpen = true;
        }

        // When the sequence does not wait for this step, it is ended at once so the queue can move
        // on. The widget setup below still runs, so the animation plays anyway.
        if(!mWaitToFinish) {
            End();

            if(mLastInQueue) {
                Finished();
            }
        }

        // SetRoot only recomputes mActualRoot when the constructor could not resolve it, for
        // example because the widget was not in the tree yet.
        SetRoot();
        SetWidget();
    }

    /// <summary>
    /// Finds the target widget in the copied layout and gives it a USResizableOwner if it lacks one
    /// (bitmap-font widgets are excluded). Updates reward text, resolves defaults for the start and
    /// final rects, and wires the pause button and script.
    /// </summary>
    private void SetWidget() {
        if(RewardSequenceAsyncManager.Instance.mStopped)
            return;
        UIWidget newMain = UIManager.Instance.root.FindWidget(mActualRoot + "new");
        if(newMain == null){
                return;
        }
        UIWidget newWidget = newMain.FindWidget(mRootName);
        USResizableOwner newOwner = newWidget != null ? newWidget.GetScript<USResizableOwner>() : null;
        if(newOwner == null && newWidget != null && !(newWidget is UICustomBitmapFont)) {
            newOwner = newWidget.AddScript<USResizableOwner>();
        }

        if(newWidget != null) {
            UICustomBitmapFont bmp = newWidget as UICustomBitmapFont;
            if(bmp != null) {
                // The text is rebuilt only when it differs, which avoids a font resize on every
                // call. With mMainString "Reward" and 50 XP given, it becomes "Reward 50 AP".
                if(mType.Equals("XP") && !bmp.text.Equals(mMainString + " " + RewardSequenceManager.Instance.xpRewardGiven + " AP")) {
                    bmp.SetChars(mMainString + " " + RewardSequenceManager.Instance.xpRewardGiven + " AP");
                    bmp.ResizeFont();
                }
                if(mType.Equals("RP") && !bmp.text.Equals(mMainString + " " + RewardSequenceManager.Instance.rpRewardGiven + " SP")) {
                    bmp.SetChars(mMainString + " " + RewardSequenceManager.Instance.rpRewardGiven + " SP");
                    bmp.ResizeFont();
                }
                if(mRootName.Equals("SkillLevelUpText") && !bmp.text.Equals(RewardSequenceManager.skillName)) {
                    bmp.SetChars(RewardSequenceManager.skillName);
                    bmp.ResizeFont();
                }
            }

            // The first step for a widget name records its untouched rect. Later steps reuse it,
            // so their defaults come from the original rect rather than from where an earlier
            // tween left the widget.
            if(!mSavedRects.ContainsKey(mRootName)) {
                Vector2 originalPosition = new Vector2(newWidget.relativeRect.xMin, newWidget.relativeRect.yMin);
                Vector2 originalSize = new Vector2(newWidget.relativeRect.width, newWidget.relativeRect.height);
                if(bmp != null) {
                    originalPosition = bmp.GetOriginalPosition();
                    originalSize = bmp.GetOriginalSize();
                }
                else if(newOwner != null && newOwner.GetParentResizable() != null) {
                    Rect ownerRect = newOwner.GetOwnerWidget().mOwner.relativeRect;
                    Rect ownerOriginalRect = newOwner.GetOwnerWidget().mOriginalRect;
                    originalPosition = new Vector2(ownerRect.xMin, ownerRect.yMin);
                    originalSize = new Vector2(ownerOriginalRect.width, ownerOriginalRect.height);
                }
                // Default position vectors hold the recorded pixel position with a zero screen
                // fraction, and default sizes are scale 1. When both ends are defaulted, that axis
                // does not move.
                if(mStartPosition == Vector4.zero) {
                    mStartPosition = new Vector4(0f, 0f, originalPosition.x, originalPosition.y);
                }
                if(mStartSize == Vector4.zero) {
                    mStartSize = new Vector4(1f, 1f, 0f, 0f);
                }
                if(mFinalPosition == Vector4.zero) {
                    mFinalPosition = new Vector4(0f, 0f, originalPosition.x, originalPosition.y);
                }
                if(mFinalSize == Vector4.zero) {
                    mFinalSize = new Vector4(1f, 1f, 0f, 0f);
                }
                mOriginalRect = new Rect(originalPosition.x, originalPosition.y, originalSize.x, originalSize.y);
                if(!mSavedRelRects.ContainsKey(mRootName)) {
                    // Filled once per name, holding the bitmap font's original rect or the
                    // widget's relative rect.
                    mSavedRelRects.Add(mRootName, newWidget is UICustomBitmapFont ? new Rect(((UICustomBitmapFont)newWidget).GetOriginalRect()) : new Rect(newWidget.relativeRect));
                }
                mSavedRects.Add(mRootName, mOriginalRect);
            }
            else {
                Rect rect = mSavedRects[mRootName];
                if(mStartPosition == Vector4.zero) {
                    mStartPosition = new Vector4(0f, 0f, rect.xMin, rect.yMin);
                }
                if(mStartSize == Vector4.zero) {
                    mStartSize = new Vector4(1f, 1f, 0f, 0f);
                }
                if(mFinalPosition == Vector4.zero) {
                    mFinalPosition = new Vector4(0f, 0f, rect.xMin, rect.yMin);
                }
                if(mFinalSize == Vector4.zero) {
                    mFinalSize = new Vector4(1f, 1f, 0f, 0f);
                }
                mOriginalRect = new Rect(rect);
            }
        }

        // newMain is non-null here because of the earlier return. The player is paused even when
        // the button is not found, but only a found button gets the click listener that resumes
        // the player.
        if(mPauseButton != string.Empty) {
            UIWidget newButton = newMain.FindWidget(mPauseButton);

            UIButton button = newButton as UIButton;
            USPausePlayer.PausePlayer();
            if(button != null) {
                button.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
            }
        }

        // FinishScript is the script's completion callback. In this code it is the only place the
        // animation timer gets created, so without a script no timer is started here.
        if(mScript != null) {
            mScript.StartScript(mRootName, FinishScript);
        }
    }

    /// <summary>
    /// Runs the manager's close callback if one is set, resumes the player, then ends the step and
    /// finishes the queue when this is the last step.
    /// </summary>
    public void OnMouseClickDelegate(UIWidget widget, KeyCode key, Vector2 pos) {
        if(RewardSequenceAsyncManager.Instance.mCloseCallback != null) {
            RewardSequenceAsyncManager.Instance.mCloseCallback();
        }

        USResumePlayer.ResumePlayer();
        End();

        if(mLastInQueue) {
            Finished();
        }
    }

    /// <summary>
    /// Download callback; the param argument is unused. It merges the loaded layout into the UI,
    /// hides the original layout's "MiddleBar Wrapper", and shows the copy while keeping the target
    /// widget hidden until Update reveals it.
    /// </summary>
    public void PreloadAsset(string path, object treeNode, object param) {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        SetRoot();
        UIWidget oldMain = UIManager.Instance.root.FindWidget(mActualRoot);
        UIWidget oldWidget;

        if(oldMain != null)
            oldMain = oldMain.FindWidget("MiddleBar Wrapper");
        if(oldMain != null)
            oldMain.visible = false;

        UIWidget newMain = UIManager.Instance.root.FindWidget(mActualRoot + "new");

        if(newMain != null) {
            newMain.visible = true;
            oldWidget = newMain.FindWidget(mRootName);
            if(oldWidget != null) {
                oldWidget.visible = false;
            }
        }


        loaded++;

        // The queue starts only when the third load completes, counted across all instances; the
        // counter then resets for the next run.
        if(loaded == 3) {
            RewardSequenceAsyncManager.Instance.finishLoadingLayouts = true;
            RewardSequenceAsyncManager.Instance.ProcessQueue();
            loaded = 0;
        }
    }

    /// <summary>
    /// Clearing layoutNames makes the next run request the layouts again. Setting closed makes
    /// AnimEnded hide the widget without a fade and skip its end and finish handling.
    /// </summary>
    public override void Stop() {
        base.Stop();
        loaded = 0;
        closed = true;
        layoutNames.Clear();
        AnimEnded(true);
        USResumePlayer.ResumePlayer();
    }

    /// <summary>
    /// Repeats the constructor's root lookup, but only while mActualRoot is still empty.
    /// </summary>
    private void SetRoot() {
        UIWidget root = UIManager.Instance.root.FindWidget(mRootName);
        if(mActualRoot == string.Empty) {
            UIWidget widget = root;

            while(widget != null && !widget.name.Contains("root"))
                widget = widget.parent;

            if(widget != null) {
                mActualRoot = widget.name;
            }

            if(mActualRoot.Contains("new")) {
                mActualRoot = mActualRoot.Substring(0, mActualRoot.Length - 3);
            }
        }
    }

    /// <summary>
    /// Notification handler registered by FinishScript. It unregisters itself first so that one
    /// registration leads to one run.
    /// </summary>
    private void AnimEnded(bool ended) {
        NotificationService<bool>.RemoveListener("AnimEnded" + name, AnimEnded);
        SetRoot();
        UIWidget newMain = UIManager.Instance.root.FindWidget(mActualRoot + "new");
        UIWidget newWidget = null;

        if(newMain != null)
            newWidget = newMain.FindWidget(mRootName);

        if(newWidget != null) {
            // The fade-in is removed first so it does not compete with the fade-out or the hide
            // below.
            if(mMakeInvisible && newWidget.GetScript<USFadeIn>() != null) {
                newWidget.RemoveScript<USFadeIn>();
            }
            if(mMakeInvisible) {
                newWidget = UIManager.Instance.root.FindWidget(mActualRoot + "new").FindWidget(mRootName);
                if(newWidget != null) {
                    if(mFadeOut && !closed) {
                        newWidget.AddScript<USFadeOut>().duration = .5f;
                    }
                    else {
                        newWidget.visible = false;
                    }
                }
            }
        }
        if(mScript != null) {
            mScript.WindowAppearDone();
        }

        // Destroys the timer object. Clearing the reference lets FinishScript create a new one
        // later.
        if(mAnimObject != null) {
            UnityEngine.Object.Destroy(mAnimObject);
        }

        mAnimObject = null;
        CleanUpUIIfNeeded();
        // Works together with Update's end branch. With no end delay, Update finishes the queue
        // and this method ends the step. With a delay, Update ends the step early and this method
        // finishes the queue. For example, with a length of 2 and a delay of 0.5, End happens at
        // 1.5 and Finished happens here.
        if(!closed && mPauseButton == string.Empty && !mWaitPause) {
            if(mEndDelay == 0) {
                if(mWaitToFinish) {
                    End();
                }
            }
            else {
                if(mWaitToFinish && mLastInQueue) {
                    Finished();
                }
            }
        }
    }

    private RewardSequenceMonoAnim mTimerScript;
    private bool closed;
    /// <summary>
    /// The listener is added before the guard, so it is registered even when a timer already
    /// exists.
    /// </summary>
    public void FinishScript() {
        NotificationService<bool>.AddListener("AnimEnded" + name, AnimEnded);

        if(mAnimObject != null)
            return;

        // The timer gets this step's name as its notifyName, the same name used in the listener
        // key above, along with the duration. Update is its per-tick callback.
        mAnimObject = new GameObject("AnimObject");
        mTimerScript = mAnimObject.AddComponent<RewardSequenceMonoAnim>();
        mTimerScript.notifyName = name;
        mTimerScript.length = mAnimLength;
        mTimerScript.callback = Update;
    }

    /// <summary>
    /// Sets the layer on every child and recurses into each one; the widget passed in is not
    /// changed itself.
    /// </summary>
    private void SetLayer(UIWidget widget, int layer) {
        if(widget.children != null) {
            for(int count = 0; count < widget.children.Count; count++) {
                widget.children[count].SetLayer(layer, true);
                SetLayer(widget.children[count], layer);
            }
        }
    }

    /// <summary>
    /// Progress is elapsed time over duration, so 0.75 elapsed of 1.5 gives 0.5. It is clamped to
    /// 0..1 only before it is applied to the widget.
    /// </summary>
    private void Update(float deltaTime) {
        float progress = mTimerScript.currentLength / mAnimLength;

        // This checks whether the elapsed time plus the end delay has reached the animation
        // length. The ended flag makes this branch run at most once.
        if(!closed && mPauseButton == string.Empty && !mWaitPause && (((mTimerScript.currentLength + mEndDelay) / mAnimLength) >= 1) && !ended) {
            // UI cleanup happens once, at the end threshold, and before End or Finished.
            CleanUpUIIfNeeded();
            if(mEndDelay>0) {
                if(mWaitToFinish) {
                    End();
                }
            }
            else {
                if(mWaitToFinish && mLastInQueue)
                    Finished();
            }

            ended = true;
        }

        if(mSkip) {
            return;
        }

        if(!continueUpdate) {
            return;
        }

        continueUpdate = (progress < 1);

        // The configured sound plays on the first frame that reaches this point, then is cleared
        // so it never repeats.
        if(mSound!=string.Empty) {
            SoundManager.Instance.Play(mSound, SoundManager.VolumeSource.Sounds, null);
            mSound = string.Empty;
        }

        UIWidget newMain = UIManager.Instance.root.FindWidget(mActualRoot + "new");
        if(newMain == null) {
            return;
        }
        UIWidget newWidget = UIManager.Instance.root.FindWidget(mActualRoot + "new").FindWidget(mRootName);
        
        if(newWidget != null) {
            progress = Mathf.Clamp01(progress);

            Vector2 correction = Vector2.zero;
            UICustomBitmapFont bmp = newWidget as UICustomBitmapFont;
            // The widget is revealed, by fade-in or directly, only after a previous frame has
            // positioned it and while the animation is still running.
            if(!closed && mInitialPos && !newWidget.visible && progress < 1) {
                if(mFadeIn) {
                    USFadeIn fadein = newWidget.AddScript<USFadeIn>();
                    fadein.duration = .5f;
                }
                else {
                    newWidget.visible = true;
                }
            }
            if(mLayer != newWidget.layer && mLayer != -100) {
                SetLayer(newWidget, mLayer);
            }

            if(bmp != null && bmp.IsInitialized()) {
                Vector2 originalSize = bmp.GetOriginalSize();
                // Converts the configured scale plus pixel addition into a pure scale. A factor of
                // 1 with +20 pixels on a width of 100 gives (100+20)/100 = 1.2.
                float minSizeX = (mStartSize.x * originalSize.x + mStartSize.z) / originalSize.x;
                float minSizeY = (mStartSize.y * originalSize.y + mStartSize.w) / originalSize.y;
                float maxSizeX = (mFinalSize.x * originalSize.x + mFinalSize.z) / originalSize.x;
                float maxSizeY = (mFinalSize.y * originalSize.y + mFinalSize.w) / originalSize.y;
                correction = bmp.GetCorrection();
                Vector2 oPos = bmp.GetOriginalPosition();
                // Each tween function is called with a start value, the change, and the progress,
                // per axis.
                Vector2 vecSize = new Vector2(TweenInterpolation.GetFunctionByType(mSizeTweenType)(minSizeX, maxSizeX - minSizeX, progress), TweenInterpolation.GetFunctionByType(mSizeTweenType)(minSizeY, maxSizeY - minSizeY, progress));

                if(!IsParentResizable()) {
                    // The position is the screen fraction times the screen size over
                    // resolutionScale, plus the offset. For example, 0.5 of a 1920 width at scale
                    // 1 with -100 gives 860. Half of the size shrink is added to keep the text
                    // centred: a width of 100 at scale 0.8 shifts it by 10.
                    bmp.ChangeRect(TweenInterpolation.GetFunctionByType(mPositionTweenType)(
                        mStartPosition.x * Screen.width / UIManager.Instance.resolutionScale + mStartPosition.z, mFinalPosition.x * Screen.width / UIManager.Instance.resolutionScale + mFinalPosition.z - (mStartPosition.x * Screen.width / UIManager.Instance.resolutionScale + mStartPosition.z),
                        progress) + correction.x + (originalSize.x - (originalSize.x * vecSize.x)) / 2,
                        TweenInterpolation.GetFunctionByType(mPositionTweenType)(
                        mStartPosition.y * Screen.height / UIManager.Instance.resolutionScale + mStartPosition.w, (mFinalPosition.y * Screen.height / UIManager.Instance.resolutionScale + mFinalPosition.w) - (mStartPosition.y * Screen.height / UIManager.Instance.resolutionScale + mStartPosition.w),
                        progress) + correction.y + (originalSize.y - (originalSize.y * vecSize.y)) / 2);
                }
                else {
                    USResizableOwner resizable = GetParentResizable();
                    Vector2 order = Vector2.zero;
                    if(resizable != null) {
                        USResizableOwner.OwnerWidget ow = resizable.GetOwnerWidget(bmp);

                        // Under a resizable parent, the position is the parent's original size
                        // times its resize factor times the widget's position percentage.
                        oPos = new Vector2(ow.mOwnerWidgetParent.mOriginalRect.width * ow.mOwnerWidgetParent.resize.x * ow.positionPercentage.x,
                                                        ow.mOwnerWidgetParent.mOriginalRect.height * ow.mOwnerWidgetParent.resize.y * ow.positionPercentage.y);

                        if(mPreviousSize == Vector2.zero) {
                            mPreviousSize = new Vector2(ow.mOwnerWidgetParent.resize.x, ow.mOwnerWidgetParent.resize.y);
                            mPreviousRect = new Vector2(originalSize.x, originalSize.y);
                        }

                        // Centres the scaled text against the size captured on the first frame.
                        // With an original width of 100, a captured scale of 1 and a current scale
                        // of 1.2, the offset is (100-120)/2 = -10.
                        order = new Vector2(((mPreviousRect.x * mPreviousSize.x) - originalSize.x * vecSize.x) / 2, ((mPreviousRect.y * mPreviousSize.y) - originalSize.y * vecSize.y) / 2);
                        mPreviousRect = new Vector2(originalSize.x, originalSize.y);
                    }

                    bmp.ChangeRect(oPos.x + order.x,
                        oPos.y + order.y);
                }

                bmp.SetSize(vecSize.x, vecSize.y);
                mInitialPos = true;
            }
            else {
                // Non-bitmap path. When there is no resizable parent, the interpolated position is
                // written into the owner's original rect, and the original width and height are
                // kept.
                USResizableOwner newOwner = newWidget.GetScript<USResizableOwner>();
                USResizableOwner resiOwner = GetParentResizable();
                if(resiOwner == null && newOwner != null) {
                    newOwner.mOwnerWidget.mOriginalRect = new Rect(
                    TweenInterpolation.GetFunctionByType(mPositionTweenType)(
                    mStartPosition.x * Screen.width / UIManager.Instance.resolutionScale + mStartPosition.z, mFinalPosition.x * Screen.width / UIManager.Instance.resolutionScale + mFinalPosition.z - (mStartPosition.x * Screen.width / UIManager.Instance.resolutionScale + mStartPosition.z),
                    progress),
                    TweenInterpolation.GetFunctionByType(mPositionTweenType)(
                    mStartPosition.y * Screen.height / UIManager.Instance.resolutionScale + mStartPosition.w, mFinalPosition.y * Screen.height / UIManager.Instance.resolutionScale + mFinalPosition.w - (mStartPosition.y * Screen.height / UIManager.Instance.resolutionScale + mStartPosition.w),
                    progress),
                    mOriginalRect.width, mOriginalRect.height);
                }
                // The size is tweened only when the x scale changes between start and final. A
                // change in y alone is not applied.
                if(mFinalSize.x - mStartSize.x != 0 && newOwner != null) {
                    newOwner.ChangeWidgetSize(
                        TweenInterpolation.GetFunctionByType(mSizeTweenType)(mStartSize.x, mFinalSize.x - mStartSize.x, progress),
                        TweenInterpolation.GetFunctionByType(mSizeTweenType)(mStartSize.y, mFinalSize.y - mStartSize.y, progress));
                }
                mInitialPos = true;
            }
            newWidget.region.SetDirty();
            // mScript is used without a null check; in this class the timer that calls Update is
            // created only through the script's callback.
            mScript.WindowAppearUpdate(progress, mAnimLength);
        }
    }

    /// <summary>
    /// Acts only when mClear is set. It restores the original layout's wrapper, destroys the copied
    /// layout, and tells the script the window closed. popupOpen is cleared here only for
    /// non-blocking steps that have a script.
    /// </summary>
    private void CleanUpUIIfNeeded() {
        if(mClear) {
            UIWidget oldMain = UIManager.Instance.root.FindWidget(mActualRoot);

            if(oldMain != null)
                oldMain = oldMain.FindWidget("MiddleBar Wrapper");

            if(oldMain != null)
                oldMain.visible = true;

            UIWidget newMain = UIManager.Instance.root.FindWidget(mActualRoot + "new");

            if(newMain != null) {
                newMain.DestroyAllWidgets();
                newMain.DestroySelf();
            }

            if(mScript != null) {
                mScript.WindowCloseDone();

                if(!mBlocking) {
                    RewardSequenceAsyncManager.Instance.popupOpen = false;
                }
            }
        }
    }
}
