/*
 * Shows one reward window during a reward sequence, built from a downloaded layout and animated on
 * and off screen. The constructor reads its settings from the node's children, resolves reward
 * variables, and preloads the layout if the root widget is missing. Begin loads or finds the
 * layout, and SetWidget wires the buttons, the optional click event and the CloseMenuUI
 * notification, then starts the script. When the script calls back into FinishScript, an animation
 * object drives Update to slide the window in. A button then makes DisappearMenu switch that
 * object to DisapearanceUpdate, which slides the window out and ends in CloseMenu, where the
 * widget is destroyed and all handlers are released.
 */
using UnityEngine;
using System.Collections.Generic;

/* RewardSequenceObjectUI class, controls all reward UI menus
 * 
 * each menu comes with an attached asset url
 * 
 * each menu also can have flags:
 * - <CloseBtn /> Closes the screen, abort node and move on
 * - <AcceptBtn /> Same as close node, but can block other RSO's, and also have events attached
 */

public class RewardSequenceObjectUI : RewardSequenceBaseObject
{
    /// <summary>
    /// Asset path of the layout; the constructor may replace it with a reward variable, and it is
    /// used by both the preload and Begin.
    /// </summary>
    private string mLayoutURL = string.Empty;
    private string mCloseBtn = string.Empty;
    private string mAcceptBtn = string.Empty;
    private string mAcceptBtnEvent = string.Empty;
    /// <summary>
    /// Seconds for the slide-in; Update divides each frame's delta by this, so 1.0 at 60 fps takes
    /// about 60 frames.
    /// </summary>
    private float mAnimLength = 1.0f;
    private float mDisappearanceLength = 1.0f;
    private EventDelegate mAcceptBtnHandler;


    private RewardSequenceBaseScript mScript = null;
    


    private GameObject mAnimObject;
    /// <summary>
    /// Slide-in progress from 0 to 1. DisappearMenu does nothing below 1, and CloseMenuUI forces it
    /// to 1.
    /// </summary>
    private float mCurrentLength;
    // whether at the end we should refresh the inventory or not
    private bool mRefreshInventory;
    private string mCloseSound = string.Empty;
    /// <summary>
    /// Slide-out progress from 0 to 1, advanced by DisapearanceUpdate and scaled by
    /// mDisappearanceLength.
    /// </summary>
    private float mDisappearanceTime;
    // saved values
    private Vector2 mFinalPosition;

    private UIButton mAcceptBtnWidget;
    private UIButton mCloseBtnWidget;
    
    /// <summary>
    /// Set by Stop. It keeps CloseMenu from ending the node a second time and makes LoadedAsset
    /// ignore a layout that arrives after the stop.
    /// </summary>
    private bool closed;

    /*
     * WIDGET MANAGEMENT
     * */

#region StaticMethods
    /// <summary>
    /// Reward Sequence Object constructor
    /// </summary>
    /// <param name="treeNode">TreeNode for the element</param>
    /// <param name="pName">The name for the element</param>
    public RewardSequenceObjectUI(TreeNode treeNode, string pName)
        : base(treeNode, pName)
    {
        if (treeNode.hasChildren)
        {
            foreach (TreeNode tn in treeNode.children)
            {
                if (tn.TagIs("Layout"))
                {
                    mLayoutURL = tn.AsString();
                    string replacement;
                    // If the configured value is itself a key in the manager's reward variables,
                    // the mapped value becomes the URL, so one node can point at a layout chosen
                    // at runtime.
                    if (RewardSequenceManager.Instance.rewardVariables.ContainsKey(mLayoutURL)
                        && RewardSequenceManager.Instance.rewardVariables.TryGetValue(mLayoutURL, out replacement))
                    {
                        Debug.Log(mLayoutURL);
                        mLayoutURL = replacement;
                    }
                }
                else if (tn.TagIs("CloseBtn"))
                {
                    mCloseBtn = tn.AsString();
                }
                else if (tn.TagIs("AcceptBtn"))
                {
                    mAcceptBtn = tn.AsString();
                }
                else if (tn.TagIs("AcceptBtnEvent"))
                {
                    mAcceptBtnEvent = tn.AsString();
                }
                else if (tn.TagIs("RootName"))
                {
                    mRootName = tn.AsString();
                    string replacement;
                    if (RewardSequenceManager.Instance.rewardVariables.ContainsKey(mRootName)
                        && RewardSequenceManager.Instance.rewardVariables.TryGetValue(mRootName, out replacement))
                    {
                        mRootName = replacement;
                    }
                }
                else if (tn.TagIs("Script"))
                {
                    try
                    {
                        // Type.GetType returns null for an unknown name, so CreateInstance throws
                        // and the error is logged. A type that is not a RewardSequenceBaseScript
                        // gives null through the as-cast. Either way mScript stays null.
                        mScript = System.Activator.CreateInstance(System.Type.GetType(tn.AsString())) as RewardSequenceBaseScript;
                    }
                    catch (System.Exception ex)
                    {
                        Debug.Log("Error while creating class instance: " + ex.Message);
                    }
                }
                else if (tn.TagIs("CloseSound"))
                {
                    mCloseSound = tn.AsString();
                }
                else if (tn.TagIs("RefreshInventoryOnAccept"))
                {
                    mRefreshInventory = tn.AsBool();
                }
            }
        }

        // Preloads only when the root widget is not already in the UI tree; PreloadAsset builds
        // the layout but keeps it hidden until Begin.
        UIWidget t = UIManager.Instance.root.FindWidget(mRootName);
        if (t == null)
        {
            DownloadManager.LoadAsset(mLayoutURL, PreloadAsset, typeof(TreeNode));
        }
    }

    /// <summary>
    /// Begins this instance.
    /// </summary>
    public override void Begin()
    {
        // When the node does not wait for the window, it ends at once and the sequence moves on
        // while the window still opens below. Otherwise CloseMenu ends the node.
        if (!this.closed && !mWaitToFinish)
        {
            this.End();
            if (this.mLastInQueue)
            {
                this.Finished();
            }
        }
        RewardSequenceManager.Instance.mCurrentQueableObject = this;
        UIWidget w = UIManager.Instance.root.FindWidget(mRootName);
        if (w == null)
        {
            Debug.Log(mLayoutURL);
            DownloadManager.LoadAsset(mLayoutURL, LoadedAsset, typeof(TreeNode));
        }
        else
        {
            SetWidget();
        }
    }

    /// <summary>
    /// Stop this instance.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        // Set before CloseMenu so that CloseMenu skips its End and Finished step, which applies
        // only to windows closed by the user.
        this.closed = true;

        if (UIManager.Instance.root.FindWidget(mRootName) != null)
        {
            NotificationService<bool>.RemoveListener("CloseMenuUI", new CallbackDelegate<bool>(this.CloseMenuUI));

        }
        this.CloseMenu();
    }

    /// <summary>
    /// Sets the widget.
    /// </summary>
    private void SetWidget()
    {
        // GET: ActualWidget
        UIWidget uiw = UIManager.Instance.root.FindWidget(mRootName);
        // Stays hidden until the first Update frame has moved it off screen, so it never shows at
        // its laid-out position.
        uiw.visible = false;

        if (!mAcceptBtn.Equals(string.Empty))
        {
            mAcceptBtnWidget = uiw.FindWidget(mAcceptBtn) as UIButton;
            if (mAcceptBtnWidget != null && mAcceptBtnWidget.scripts != null)
            {
                // Clears scripts left on the button by an earlier use, so click handlers from a
                // reused widget do not stack.
                mAcceptBtnWidget.scripts.Clear();
            }
            // With inventory refresh on, a click first fetches the inventory, and
            // OnInventoryLoaded starts the slide-out afterwards.
            if (mRefreshInventory)
            {
                mAcceptBtnWidget.AddScript<USEventListener>().onMouseClick = RefreshInventory;
            }
            else
            {
                mAcceptBtnWidget.AddScript<USEventListener>().onMouseClick = DisappearMenu;
            }
        }
        if (!mAcceptBtnEvent.Equals(string.Empty))
        {
            // Registers the event named after the configured value plus ": Click", which
            // OnAcceptButton routes the same way as a click on the accept button.
            mAcceptBtnHandler = new EventDelegate();
            mAcceptBtnHandler.eventName = mAcceptBtnEvent + ": Click";
            mAcceptBtnHandler.callback = this.OnAcceptButton;
            EventReceiver.RegisterEvent(mAcceptBtnHandler);
        }
        if (!mCloseBtn.Equals(string.Empty))
        {
            mCloseBtnWidget = uiw.FindWidget(mCloseBtn) as UIButton;
            if (mCloseBtnWidget != null && mCloseBtnWidget.scripts != null)
            {
                mCloseBtnWidget.scripts.Clear();
            }
            mCloseBtnWidget.AddScript<USEventListener>().onMouseClick = DisappearMenu;
        }

        // Lets another party close the window early; CloseMenuUI removes this listener on its
        // first call.
        NotificationService<bool>.AddListener("CloseMenuUI", CloseMenuUI);

        // The script owns the window's content and must call FinishScript before the slide-in
        // starts.
        if (mScript != null)
        {
            mScript.StartScript(mRootName, FinishScript);
        }
    }

    /// <summary>
    /// Closes the menu UI.
    /// </summary>
    /// <param name="close">If set to <c>true</c> close.</param>
    private void CloseMenuUI(bool close)
    {
        NotificationService<bool>.RemoveListener("CloseMenuUI", this.CloseMenuUI);

        if (close)
        {
            // Marks the slide-in as done, so any later Update call returns at once.
            mCurrentLength = 1.0f;
            CloseMenu();

        }
    }

    /// <summary>
    /// Preloads the asset.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="treeNode">Tree node.</param>
    /// <param name="param">Parameter.</param>
    public void PreloadAsset(string path, object treeNode, object param)
    {
        // GET: UI
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        // GET: ActualWidget
        UIWidget uiw = UIManager.Instance.root.FindWidget(mRootName);
        uiw.visible = false;

    }
    /// <summary>
    /// Loads the widgets.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="treeNode">Tree node.</param>
    /// <param name="param">Parameter.</param>
    public void LoadedAsset(string path, object treeNode, object param)
    {
        // After a stop, a late download is ignored, so no widget is built and no handler is wired.
        if (!this.closed)
        {
            // GET: UI
            UIManager.Instance.SerializeFrom(treeNode as TreeNode);
            this.SetWidget();
        }
    }

    /// <summary>
    /// Closes the menu.
    /// </summary>
    public void CloseMenu()
    {
        // Close the menu UI
        if (this.mAnimObject != null)
        {
            // Deactivating first stops any further animation callbacks before the object is
            // destroyed.
            this.mAnimObject.active = false;
            GameObject.Destroy(this.mAnimObject);
        }
        UIWidget uiw = UIManager.Instance.root.FindWidget(this.mRootName);
        if (uiw != null)
        {
            uiw.DestroySelf();
        }
        if (mCloseBtnWidget != null && mCloseBtnWidget.scripts != null)
        {
            mCloseBtnWidget.scripts.Clear();
        }
        if (mAcceptBtnWidget != null && mAcceptBtnWidget.scripts != null)
        {
            mAcceptBtnWidget.scripts.Clear();
        }
        // A node that waits for its window ends here, when the window closes, instead of in Begin.
        if (!this.closed && mWaitToFinish)
        {
            this.End();
            if (this.mLastInQueue)
            {
                this.Finished();
            }
        }
        if (mAcceptBtnWidget != null)
        {
            // Undoes the disabled state that RefreshInventory sets before the reference is
            // dropped.
            mAcceptBtnWidget.SetState(UIButton.State.Enabled, true);
        }
        if (mAcceptBtnHandler != null)
        {
            EventReceiver.UnregisterEvent(mAcceptBtnHandler);
            mAcceptBtnHandler = null;
        }
        NotificationService<bool>.RemoveListener("CloseMenuUI", this.CloseMenuUI);
        this.mCloseBtnWidget = null;
        this.mAcceptBtnWidget = null;

    }

    /// <summary>
    /// Finishes the script.
    /// </summary>
    public void FinishScript()
    {
        // Keeps a second script callback from creating another animation object.
        if (mAnimObject != null)
        {
            return;
        }
        mAnimObject = new GameObject("AnimObject");
        RewardSequenceMonoAnim anim = mAnimObject.AddComponent<RewardSequenceMonoAnim>();
        anim.notifyName = name;
        anim.length = mAnimLength;
        anim.callback = Update;
        mCurrentLength = 0.0f;

        UIWidget uiw = UIManager.Instance.root.FindWidget(mRootName);
        // Records the laid-out position before Update moves the widget, for use as the slide-in
        // target and the slide-out start.
        mFinalPosition = uiw.position;
    }

    /// <summary>
    /// Called when the accept event is called from the button
    /// </summary>
    /// <param name="param">Parameter.</param>
    private void OnAcceptButton(object param)
    {
        if (mRefreshInventory)
        {
            RefreshInventory(null, KeyCode.None, Vector2.zero);
        }
        else
        {
            DisappearMenu(null, KeyCode.None, Vector2.zero);
        }
    }

    /// <summary>
    /// Refreshs the inventory.
    /// </summary>
    /// <param name="w">UI Widget that attached</param>
    /// <param name="key">The key that is pressed</param>
    /// <param name="pos">The position of the mouse pointer.</param>
    private void RefreshInventory(UIWidget w, KeyCode key, Vector2 pos)
    {
        if (mAcceptBtnWidget != null)
        {
            // Disabling the button blocks repeat clicks while the inventory request is pending.
            mAcceptBtnWidget.SetState(UIButton.State.Enabled, false);
        }
        InventoryManager.Instance.GetInventory(new InventoryManager.InventoryCallback(OnInventoryLoaded), false);
    }

    /// <summary>
    /// Raises the inventory loaded event.
    /// </summary>
    /// <param name="items">The newly received inventory.</param>
    private void OnInventoryLoaded(List<List<ItemBase>> items)
    {
        USPopulateInventoryGrid.Instance.OnInventoryLoaded(items);
        DisappearMenu(null, KeyCode.None, Vector2.zero);
    }

    private void DisappearMenu(UIWidget w, KeyCode key, Vector2 pos)
    {
        // Clicks during the slide-in are ignored, because mCurrentLength is still below 1.
        if (mCurrentLength < 1.0f)
        {
            return;
        }
        // Reuses the slide-in animation object and only swaps its length and callback, so the same
        // per-frame driver runs the slide-out.
        RewardSequenceMonoAnim anim = mAnimObject.GetComponent<RewardSequenceMonoAnim>();
        anim.length = mDisappearanceLength;
        anim.callback = DisapearanceUpdate;
        mDisappearanceTime = 0.0f;

        if (mCloseSound != string.Empty)
        {
            SoundManager.Instance.Play(mCloseSound, SoundManager.VolumeSource.Sounds, null);
            mSound = string.Empty;
        }
    }

    #endregion // StaticMethods
    #region DynamicMethods

    /// <summary>
    /// Disapearance menu anim update
    /// </summary>
    /// <param name="deltaTime">Delta time value</param>
    private void DisapearanceUpdate(float deltaTime)
    {
        UIWidget uiw = UIManager.Instance.root.FindWidget(mRootName);
        // This check runs before the step, so the frame that brings progress to 1 calls
        // WindowCloseDone and the next frame restores the position and closes the menu.
        if (mDisappearanceTime >= 1.0f)
        {
            uiw.position = mFinalPosition;
            CloseMenu();
            return;
        }
        // The eased y starts at mFinalPosition.y and moves by Screen.height minus that value, so
        // it ends at the bottom edge of the screen; the cast keeps it on whole pixels.
        mDisappearanceTime += deltaTime / mDisappearanceLength;
        uiw.position = new Vector2(uiw.position.x, (int)TweenInterpolation.BackEaseIn(mFinalPosition.y,
                            Screen.height - mFinalPosition.y, mDisappearanceTime));
        mScript.WindowCloseUpdate(mDisappearanceTime, mDisappearanceLength);
        if (mDisappearanceTime >= 1.0f)
        {
            mScript.WindowCloseDone();
        }
    }

    /// <summary>
    /// Launch menu anim update
    /// </summary>
    /// <param name="deltaTime">Delta time value</param>
    private void Update(float deltaTime)
    {
        if (mCurrentLength >= 1.0f)
        {
            return;
        }
        UIWidget uiw = UIManager.Instance.root.FindWidget(mRootName);
        // mSound plays once, on the first animation frame, and is then cleared.
        if (mSound != string.Empty)
        {
            SoundManager.Instance.Play(mSound, SoundManager.VolumeSource.Sounds, null);
            mSound = string.Empty;
        }
        // The y eases from Screen.height toward mFinalPosition.y. For example, with mAnimLength 1
        // and a 0.016 delta, progress rises by 0.016 each frame.
        mCurrentLength += deltaTime / mAnimLength;
        uiw.position = new Vector2(uiw.position.x, (int)TweenInterpolation.BackEaseOut(Screen.height,
                                mFinalPosition.y - Screen.height, mCurrentLength));
        mScript.WindowAppearUpdate(mCurrentLength, mAnimLength);
        uiw.visible = true;
        if (mCurrentLength >= 1.0f)
        {
            mScript.WindowAppearDone();
        }
    }

    #endregion //DynamicMethods
}
