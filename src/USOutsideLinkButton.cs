/*
 * Button script that opens an external link, reading its settings from layout nodes. When the
 * LinkCode node is "Store", a click first loads a confirmation layout whose Continue button opens
 * the link and whose Cancel button closes it; otherwise a click opens the link at once. Links open
 * through an OutsideLinkCommunication component on a GameObject found or created by name. The
 * ExitWindow callback then restores world-shop input or resumes the player and removes the dialog.
 */
using UnityEngine;

public class USOutsideLinkButton : UIScript
{
	/// <summary>
	/// Shared by every instance, so all these buttons use the same GameObject and communication
	/// component.
	/// </summary>
	public static string mGameObjectName = "OutsideLink";

    private string mLayout = "UI/Layouts/OutsideLink_Layout.txt";
	private string mRoot = "root uiwidget OutsideLink_Layout";
	private string mLink;
	private string mExternalizedLink;
	private string mContentText;
	private string mContextHeader;
	private string mCancelBtn;
	private string mAcceptBtn;
	private UIFrame mRootWidget;
	/// <summary>
	/// Set only by a LinkCode of "Store"; chooses between the confirmation dialog and a direct
	/// open.
	/// </summary>
	private bool needsBumper;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (this.needsBumper == false)
		{
			GameObject gameObject = GameObject.Find(USOutsideLinkButton.mGameObjectName);
			if (null == gameObject)
			{
				gameObject = new GameObject(USOutsideLinkButton.mGameObjectName);
			}

			OutsideLinkCommunication communication = gameObject.GetComponent<OutsideLinkCommunication>();
			if (null == communication)
			{
				communication = gameObject.AddComponent<OutsideLinkCommunication>();
			}

			// A link resolved from LinkCode wins over the raw Link value; the raw value is used
			// when the lookup gave null or an empty string.
			if (!string.IsNullOrEmpty(this.mExternalizedLink))
			{
				communication.StartCommunication(this.mExternalizedLink, string.Empty, new BrowserCommunicator.Callback(this.ExitWindow));
			}
			else
			{
				communication.StartCommunication(this.mLink, string.Empty, new BrowserCommunicator.Callback(this.ExitWindow));
			}
		}
		else
		{			
			DownloadManager.LoadAsset(mLayout, new DownloadManager.LoadAssetCallback(LoadLayout), typeof(TreeNode));
		}
	}

	/// <summary>
	/// Runs after the browser communication finishes; it hides the confirmation only when this
	/// button showed it.
	/// </summary>
	private void ExitWindow(string in_result)
	{
		if (USWorldShopManager.Instance.worldShopOpen)
		{
			USWorldShopVisual.currentState = USWorldShopVisual.LoadingState.ExecuteInput;
		}
		else
		{
			USResumePlayer.ResumePlayer();
		}

        if (this.needsBumper)
        {
            HUDManager.Instance.ToggleOutsideLinkConfirmation(false);
        }
		
		if (this.mRootWidget != null)
		{
			this.mRootWidget.DestroySelf();
		}
	}

	/// <summary>
	/// Wires the Continue and Cancel groups found under the root, each holding a Button and a
	/// Button Text widget, and fills in the texts read in OnSerializeFrom.
	/// </summary>
	public void LoadLayout(string path, object treeNode, object param)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		this.mRootWidget = UIManager.Instance.root.FindWidget(mRoot) as UIFrame;
		// When the root is missing, nothing is wired and the confirmation toggle is not turned on.
		if (this.mRootWidget == null) return;

		UIWidget widget = this.mRootWidget.FindWidget("Continue");
		UIButton gotolinkwidget = widget.FindWidget("Button") as UIButton;
		gotolinkwidget.AddScript<USEventListener>().onMouseClick = this.OnGoToLink;
		UITextArea buttontext = widget.FindWidget("Button Text") as UITextArea;
		buttontext.text = mAcceptBtn;

		UIWidget cancelwidget = this.mRootWidget.FindWidget("Cancel");
		UIButton exitwidget = cancelwidget.FindWidget("Button") as UIButton;
		exitwidget.AddScript<USEventListener>().onMouseClick = this.OnExit;
		UITextArea cancelbuttontext = cancelwidget.FindWidget("Button Text") as UITextArea;
		cancelbuttontext.text = mCancelBtn;

		UITextArea textBody = this.mRootWidget.FindWidget("Body Text") as UITextArea;
		textBody.text = mContentText;
		UITextArea textHeader = this.mRootWidget.FindWidget("Text Header") as UITextArea;
		textHeader.text = mContextHeader;
        
        if (this.needsBumper)
        {
            HUDManager.Instance.ToggleOutsideLinkConfirmation(true);
        }
	}

	/// <summary>
	/// Passes "estore" as the second argument where a direct click passes an empty string, and
	/// removes the dialog right after starting the open.
	/// </summary>
	private void OnGoToLink(UIWidget widget, KeyCode key, Vector2 pos)
	{
		GameObject gameObject = GameObject.Find(USOutsideLinkButton.mGameObjectName);
		if (null == gameObject)
		{
			gameObject = new GameObject(USOutsideLinkButton.mGameObjectName);
		}

		OutsideLinkCommunication communication = gameObject.GetComponent<OutsideLinkCommunication>();
		if (null == communication)
		{
			communication = gameObject.AddComponent<OutsideLinkCommunication>();
		}

		if (!string.IsNullOrEmpty(this.mExternalizedLink))
		{
			communication.StartCommunication(this.mExternalizedLink, "estore", new BrowserCommunicator.Callback(this.ExitWindow));
		}
		else
		{
			communication.StartCommunication(this.mLink, "estore", new BrowserCommunicator.Callback(this.ExitWindow));
		}

		if (this.mRootWidget != null)
		{
			this.mRootWidget.DestroySelf();
		}
	}

	/// <summary>
	/// Same restore as ExitWindow, but without opening the link.
	/// </summary>
	private void OnExit(UIWidget widget, KeyCode key, Vector2 pos)
	{
		if (USWorldShopManager.Instance.worldShopOpen)
		{
			USWorldShopVisual.currentState = USWorldShopVisual.LoadingState.ExecuteInput;
		}
		else
		{
			USResumePlayer.ResumePlayer();
		}

		if (this.needsBumper)
		{
			HUDManager.Instance.ToggleOutsideLinkConfirmation(false);
		}
		
		if (this.mRootWidget != null)
		{
			this.mRootWidget.DestroySelf();
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		// Each node is checked against every tag, so a node fills whichever field its tag names.
		if (node.TagIs("Link")) 
		{
			mLink = node.AsString();
		}

		if (node.TagIs("LinkCode"))
		{
			if ("Store" == node.AsString())
			{
				needsBumper = true;
			}

			// The LinkCode itself is the key passed to GameSettings.GetUrl.
			mExternalizedLink = GameSettings.GetUrl(node.AsString());
		}
		
		if(node.TagIs("ContentText"))
		{
			// Text fields store localized strings, with the node value used as the lookup key.
			this.mContentText = Localization.Instance.Get(node.AsString());
		}
		
		if (node.TagIs("ContentHeader"))
		{
			this.mContextHeader = Localization.Instance.Get(node.AsString());
		}
		
		if(node.TagIs("AcceptBtn"))
		{
			this.mAcceptBtn = Localization.Instance.Get(node.AsString());
		}
		
		if(node.TagIs("CancelBtn"))
		{
			this.mCancelBtn = Localization.Instance.Get(node.AsString());
		}

        if(node.TagIs("SkipLinkImg"))
        {
        }

        if (node.TagIs("SkipLinkText"))
        {
        }
	}
}
