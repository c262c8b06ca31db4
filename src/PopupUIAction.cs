/*
 * Shows an AwardItemData as a popup. LoadUI loads the layout, and OnLayoutLoaded builds it, places
 * the root frame in front and shows the first queued item. Each press of the close button shows
 * the next item. When the queue is empty, the frame is removed and the registered close callback
 * runs.
 */
using UnityEngine;

public class PopupUIAction : MonoBehaviour
{
	private CloseCallback mCloseCallback;
	private UIFrame mRoot;

	private AwardItemData mUIData;

	public PopupUIData UIData
	{
		// Any PopupUIData that is not an AwardItemData is stored as null.
		set {this.mUIData = value as AwardItemData;}
	}

	private void Start()
	{
		
	}

	public void LoadUI()
	{
		DownloadManager.LoadAsset(mUIData.LayoutName, OnLayoutLoaded, typeof(TreeNode));
	}

	public void DestoryUI()
	{
		this.mRoot.DestroySelf();
	}

	public void RegistCallback(CloseCallback callback)
	{
		this.mCloseCallback = callback;
	}

	private void OnLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
		this.mRoot = UIManager.Instance.root.FindWidget(mUIData.RootWidgetName) as UIFrame;
		if (this.mRoot == null)
		{
			Debugger.LogError("PopupUIAction.OnLayoutLoaded Error!!! - " + mUIData.RootWidgetName + " is not found");
			return;
		}
		UIManager.Instance.InsertFrontFrameAt(this.mRoot, 0);

		UIButton closeButton = this.mRoot.FindWidget(mUIData.CloseButtonName) as UIButton;
		if (closeButton != null)
		{
			// An existing USCloseDialog is reused, so its callback is replaced instead of a second
			// script being added.
			USCloseDialog close = closeButton.GetScript<USCloseDialog>();
			if (close == null)
			{
				close = closeButton.AddScript<USCloseDialog>();
			}
			close.RegistCallback(CloseDialogCallback);
		}
		UIFrame giftRoot = UIManager.Instance.root.FindWidget(mUIData.RootWidgetName) as UIFrame;
		UpdateUI(mUIData.PopOneItem());
		this.mRoot.visible = true;
	}

	private void UpdateUI(AwardItemData.AwardItemAssets assets)
	{
		if (assets == null) return;

		UIPicture pic = this.mRoot.FindWidget(mUIData.ItemImageName) as UIPicture;
		if (pic != null)
		{
			pic.texture = assets.Image;
		}
		UITextArea text = this.mRoot.FindWidget(mUIData.ItemNameName) as UITextArea;
		if (text != null)
		{
			text.text = assets.Name;
		}
	}
	
	/// <summary>
	/// Every close press consumes one queued item; the dialog stays open until none remain.
	/// </summary>
	private void CloseDialogCallback(KeyCode key, Vector2 pos)
	{
		AwardItemData.AwardItemAssets assets = mUIData.PopOneItem();
		if (assets != null)
		{
			UpdateUI(assets);
		}
		else
		{
			UIManager.Instance.RemoveFrontFrame(this.mRoot);

			if (this.mCloseCallback != null)
			{
				this.mCloseCallback();
			}
		}
	}

	public delegate void CloseCallback ();
}
