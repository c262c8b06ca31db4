/*
 * Shows a UI layout, runs an optional script on it and plays a timed appearance animation with
 * animated "star" sprites. The constructor reads layout, root name, script type, texture and
 * duration from child tags. It preloads the layout when the root widget is absent and starts
 * loading the sprite texture. Begin reuses the widget or loads the layout, and SetWidget then
 * hides it and starts the script. The script's FinishScript callback creates a
 * RewardSequenceMonoAnim that calls Update each tick and subscribes AnimEnded to the
 * "AnimEnded"+name notification. AnimEnded hides or fades the widget, removes the star animations
 * and ends the step, and Stop runs the same teardown directly.
 */
using System;
using System.Linq;
using UnityEngine;
using static UnityEngine.Object;

public class RewardSequenceObjectAnimateUI : RewardSequenceBaseObject
{
    private string mLayoutURL = string.Empty;
    private string mTextureName = string.Empty;
	private RewardSequenceBaseScript mScript;
	
	private GameObject mAnimObject;

	private float mCurrentLength;
	private float mAnimLength = 1f;
		
	private UIButton mAcceptBtnWidget;
	private UIButton mCloseBtnWidget;
	
	private Texture2D mTexture;

	private bool mAnimStarted;
	
	private bool ended;
	
	public RewardSequenceObjectAnimateUI(TreeNode treeNode, string pName) : base(treeNode, pName)
    {
        if (treeNode.hasChildren == true)
        {
            foreach (TreeNode child in treeNode.children)
            {
                if (child.TagIs("Layout"))
                {
                    string ruri = child.AsString();
                    // The last four characters are replaced with "new.txt", so "a/b.txt" becomes
                    // "a/bnew.txt".
                    mLayoutURL = ruri.Substring(0, ruri.Length - 4) + "new.txt";
                	
					string newURL;
		            // rewardVariables can map the derived URL to a substitute, which replaces it
		            // only when the key exists.
		            if(RewardSequenceManager.Instance.rewardVariables.ContainsKey(mLayoutURL)){
						if(RewardSequenceManager.Instance.rewardVariables.TryGetValue(mLayoutURL, out newURL)){
                        	Debug.Log(mLayoutURL);
							mLayoutURL = newURL;
						}
		            }
                }
                else if (child.TagIs("RootName"))
                {
					// mRootName is substituted through rewardVariables in the same way as the
					// layout URL.
					mRootName = child.AsString();
					
					string newName;
                    if(RewardSequenceManager.Instance.rewardVariables.ContainsKey(mRootName)){
                        if(RewardSequenceManager.Instance.rewardVariables.TryGetValue(mRootName, out newName)){
                            mRootName = newName;
                        }
                    }
                }
                else if (child.TagIs("Script")) {
                    try
                    {
                        // Type.GetType returns null for an unknown name, which makes
                        // CreateInstance throw. The exception is logged and mScript stays null. A
                        // type that is not a RewardSequenceBaseScript also leaves mScript null
                        // through the as cast.
                        Type type = Type.GetType(child.AsString());
                        mScript = Activator.CreateInstance(type) as RewardSequenceBaseScript;
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Error while creating class instance: " + e.Message);
                    }
                }
                else if (child.TagIs("TextureName"))
                {
                    mTextureName = child.AsString();
                }
                else if (child.TagIs("TimeDuration"))
                {
                    mAnimLength = child.AsFloat();
                }
            }
        }

        // The layout is preloaded only when the root widget is not already in the UI tree. The
        // texture always starts loading.
        UIWidget w = UIManager.Instance.root.FindWidget(mRootName);
        if (w == null)
        {
            DownloadManager.LoadAsset(mLayoutURL, new DownloadManager.LoadAssetCallback(PreloadAsset), typeof(TreeNode));
        }
		
		DownloadManager.LoadAsset(mTextureName, new DownloadManager.LoadAssetCallback(LoadTexture), typeof(Texture2D));
    }
	
	public override void Begin()
    {
		if(RewardSequenceAsyncManager.Instance.mStopped == true) return;
		
        base.Begin();
        
        if (mSkip == true) return;
        
		RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;
		
        // A non-waiting step ends immediately but still shows the widget and starts the script
        // below.
        if(mWaitToFinish == false){
            End();
            if (mLastInQueue == true) Finished();
        }
		
		UIWidget w = null;
        w = UIManager.Instance.root.FindWidget(mRootName);
        // When the widget is missing, the layout is loaded and LoadedAsset calls SetWidget once
        // the tree is deserialized.
        if (w == null) {
            Debug.Log(mLayoutURL);
            DownloadManager.LoadAsset(mLayoutURL, new DownloadManager.LoadAssetCallback(LoadedAsset), typeof(TreeNode));
        }else{
            SetWidget();
        }
    }
	
	private void SetWidget()
    {
        // The widget starts hidden. Update makes it visible, or fades it in, once the animation
        // advances.
        UIWidget w = UIManager.Instance.root.FindWidget(mRootName);
        if (w != null){
            w.visible = false;
        }
        
		if(mScript != null){
            mScript.StartScript(mRootName, new RewardSequenceBaseScript.Callback(FinishScript));
        }
    }
	
	public void LoadTexture(string path, object tex, object param){
        // mTexture stays null until this callback runs, and until then Update stops at its texture
        // check.
        mTexture = tex as Texture2D;
    }
	
    public void PreloadAsset(string path, object treeNode, object param)
    {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
    }
	
	public void LoadedAsset(string path, object treeNode, object param)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        SetWidget();
	}
	
    private void removeAnims(UIWidget widget)
    {        
        // Removes USAnimatedTexture from every leaf widget whose name contains "star" in any
        // letter case, and recurses through the children.
        if(widget == null) return;

        if ((widget.name.ToLower().Contains("star")) && (widget.children == null) && (widget.GetScript<USAnimatedTexture>() != null))
            widget.RemoveScript<USAnimatedTexture>();
        if (widget.children != null)
            for (int loop = 0; loop < widget.children.Count; loop++)
                removeAnims(widget.children[loop]);
    }

    private void SetAnims(UIWidget widget)
    {
		// mAnimStarted is set after the first advancing Update, so sprite scripts are attached
		// only on that pass.
		if(mAnimStarted == true) return;
        if (widget == null) return;

        // Leaf widgets named with "star" get a looping USAnimatedTexture built from mTexture: 120
        // by 120 sprites, spriteMapWidth 4, no initial delay.
        if ((widget.name.ToLower().Contains("star")) && (widget.children == null))
        {
            USAnimatedTexture script = widget.AddScript<USAnimatedTexture>();
            script.spriteHeight = 120;
            script.spriteWidth = 120;
            script.spriteMapWidth = 4;
            script.loop = true;
            script.initialDelay = 0;
            script.adjustLeft = 0;
            script.adjustTop = 0;
            script.spriteMap = mTexture;
            script.useOwnerRelativeRect = true;
            script.Setup();
        }
        if (widget.children != null)
            for (int loop = 0; loop < widget.children.Count; loop++)
                SetAnims(widget.children[loop]); 
    }	
	
    public override void Stop()
    {
        base.Stop();
		// Clearing the fade flags makes AnimEnded hide the widget at once. Setting closed keeps
		// AnimEnded from calling End or Finished.
		mFadeOut = false;
		mFadeIn = false;
		closed = true;
		AnimEnded(true);
    }
	
	private void AnimEnded(bool ended)
	{
		// The listener is removed whether this runs from the notification or directly from Stop.
		NotificationService<bool>.RemoveListener("AnimEnded" + name, AnimEnded);

		UIWidget w = UIManager.Instance.root.FindWidget(mRootName);
		// mScript may be null when no Script tag was given or it failed to instantiate.
		if (mScript != null) mScript.WindowAppearDone();
		
		// The widget is hidden only when mMakeInvisible is set and no pause wait is pending.
		// mFadeOut swaps instant hiding for a one-second USFadeOut.
		if(mMakeInvisible == true && mWaitPause == false){
			w = UIManager.Instance.root.FindWidget(mRootName);
	        if (w != null){
	            if (mFadeOut == true) {
	                USFadeOut script = w.AddScript<USFadeOut>();
	                script.duration = 1f;
	            }else{
	                w.visible = false;
	            }
	        }
		}
		
		// Destroying the anim object and clearing mAnimObject lets FinishScript start a new
		// animation later.
		if (mAnimObject != null) Destroy(mAnimObject);
		mAnimObject = null;
		
		// w is null when the root widget is absent, and removeAnims returns early in that case.
		removeAnims(w);
		
		// With zero mEndDelay, Update has already called Finished at the threshold, so End comes
		// here. With a delay, Update called End, so Finished comes here.
		if(closed == false && mWaitPause == false){
		    if (mEndDelay == 0){
		        if (mWaitToFinish == true) End();
		    }else{
		        if (mWaitToFinish == true && mLastInQueue == true) Finished();
		    }
		}
	}
	
	private bool closed = false;

    public void FinishScript()
    {
        // mAnimObject is set only between FinishScript and AnimEnded, so a repeated script
        // callback starts no second animation.
        if (mAnimObject != null) return;

        NotificationService<bool>.AddListener("AnimEnded" + name, AnimEnded);

        mAnimObject = new GameObject("AnimObject");
        RewardSequenceMonoAnim anim = mAnimObject.AddComponent<RewardSequenceMonoAnim>();
        anim.notifyName = name;
        anim.length = mAnimLength;
		// Update is passed as the anim's callback, and its deltaTime argument drives
		// mCurrentLength.
		anim.callback = Update;
        mCurrentLength = 0.0f;
    }

    private void Update(float deltaTime)
    {
		if(closed == false && mWaitPause == false){
		    // Only mEndDelay is divided by mAnimLength. With mEndDelay 0.5 and mAnimLength 2, the
		    // threshold is reached when mCurrentLength hits 0.75.
		    if(mCurrentLength + mEndDelay / mAnimLength >= 1f && ended == false)
	        {
	            if (mEndDelay > 0){
	                if (mWaitToFinish == true) End();
	            }else{
	                if (mWaitToFinish == true && mLastInQueue == true) Finished();
	            }
	            ended = true;
	        }
		}
        
		// Without a texture the progress does not advance. The threshold above then depends on
		// mEndDelay alone, because mCurrentLength stays 0.
		if (mTexture == null) return;

        if (mCurrentLength >= 1f)
            return;
        UIWidget w = UIManager.Instance.root.FindWidget(mRootName);
        if (mSound != String.Empty)
        {
            SoundManager.Instance.Play(mSound, SoundManager.VolumeSource.Sounds, null);
            mSound = String.Empty;
        }

        // mCurrentLength is normalised progress. With mAnimLength 1 and 0.25 s ticks it reaches 1
        // after four updates, and the check above then stops further work.
        mCurrentLength += deltaTime / mAnimLength;
        mCurrentLength = Mathf.Clamp01(mCurrentLength);
		
		SetAnims(w);
		mAnimStarted = true;
		mScript.WindowAppearUpdate(mCurrentLength, mAnimLength);

		// The widget hidden by SetWidget is revealed unless the step was closed. With mFadeIn, a
		// one-second USFadeIn is added instead of setting visible directly.
		if(closed == false && w != null && w.visible == false){
			if (mFadeIn == true) {
	            USFadeIn script = w.AddScript<USFadeIn>();
	            script.duration = 1f;
	        }else{
	            w.visible = true;
	        }
		}
    }
}
