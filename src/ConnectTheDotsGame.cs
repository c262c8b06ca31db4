using System.Collections.Generic;
using System;
using UnityEngine;

public class ConnectTheDotsGame : MicroGameBehaviour
{
	#region String constants
	
	// Widget and images names
	const string GameContainerRootWidget = "root uiwidget ConnectTheDotsContainer";
	const string GameCanvasWidget = "CTD_Container";
	
	const string NodePrefix = "Dot";
	const string SegmentPrefix = "Segment";
	const string CaptionSuffix = "_NodeCaption";
	#endregion	
	
	// Current image to load
	string mImage = string.Empty;
	
	int mDotDeviation = 5;
	bool mImageClosed = true;
	
	// Microgame container as defined in UIManager
	UISubPicture mContainer;
	
	// Canvas to reveal upon completing the game
	UISubPicture mFinishedCanvas;
	
	// Lists of created nodes and segments
	List<UIWidget> mDots = new List<UIWidget>();
	List<UIWidget> mSegments = new List<UIWidget>();
	
	// Last node to be correctly clicked
	UIWidget mLastCorrectNode;
	
	//Highliht color
	readonly Color WrongNumberColor = new Color (256,0,0);

	#region Mono methods
		
	private void Awake()
	{
		winMessage = "WinConnectTheDotsGame";
		loseMessage = "LoseConnectTheDotsGame";
	}		
	#endregion
	
	/// <summary>
	/// Any config that is not a ConnectTheDotsGameConfiguration is ignored and nothing loads.
	/// Loading is chained: the image-specific layout first, then the shared game layout in
	/// ImageLayoutLoaded.
	/// </summary>
	public void SetConfiguration(IMicrogameConfiguration config)
	{
		
		ConnectTheDotsGameConfiguration configuration = config as ConnectTheDotsGameConfiguration;
		
		if (configuration == null)
		{
			return;
		}

		// Before loading, store the current image settings
		mImage = configuration.configImage;
		mDotDeviation = configuration.dotDeviation;
		mImageClosed = configuration.imageClosed;
		
		// Load the layout specific to the image to display
		string layout = string.Format("UI/Layouts/Task/ConnectTheDots/CTD_{0}_Layout.txt", mImage);
		DownloadManager.LoadAsset(layout, ImageLayoutLoaded, typeof(TreeNode));	
		
	}
	
	public void ImageLayoutLoaded(string path, object treeNode, object windowType)
	{
		
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		List<GSFAsset> Layouts = this.Layouts;
		// A layout listed on the microgame takes precedence; the built-in path is used only when
		// that list is empty or its first URL is blank.
		if (Layouts != null && Layouts.Count > 0 && !string.IsNullOrEmpty(Layouts[0].fullUrl))
		{
			DownloadManager.LoadAsset(Layouts[0], LayoutLoaded, typeof(TreeNode));
		}
		else
		{
			DownloadManager.LoadAsset("UI/Layouts/Task/ConnectTheDots/MicroConnectTheDots_Layout.txt", LayoutLoaded, typeof(TreeNode));
		}
	
	}
	
	public void LayoutLoaded(string path, object treeNode, object windowType)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		mContainer = UIManager.Instance.root.FindWidget(GameCanvasWidget, true) as UISubPicture;
		
		// The game UI is built only once the container root widget exists after this layout has
		// been serialized.
		if(UIManager.Instance.root.FindWidget(GameContainerRootWidget) != null) 
		{
			InitGameUI();
		}
		
	}
	
	
	#region Init UI methods
	
	// Set 'nodes' and background 'pieces' properly
	void InitGameUI()
	{		
		if (mContainer == null)
		{
			return;
		}
		
		microgameWidget = UIManager.Instance.root.FindWidget(GameContainerRootWidget);
		
		if (microgameWidget == null) 
		{
			return;
		}
		
		string currentImage = string.Format("root uiwidget CTD_{0}_Layout", mImage);
		// FindWidget on the image root is called without a null check, so the image layout must
		// already be loaded before this runs.
		UIWidget drawingCanvas = UIManager.Instance.root.FindWidget(currentImage).FindWidget("DrawingCanvas");
		
		if (drawingCanvas == null) 
		{
			return;
		}
		
		mFinishedCanvas = drawingCanvas.FindWidget("FinishedCanvas", true) as UISubPicture;
		
		if (mFinishedCanvas == null) 
		{
			return;
		}

		UITextArea originalNodeCaption = null;		
		UISubPicture originalNode = null;
		
	
		originalNodeCaption = drawingCanvas.FindWidget ("NodeCaptionTemplate") as UITextArea;
		originalNode = drawingCanvas.FindWidget ("NodeTemplate") as UISubPicture;
	
		
		// Get all nodes and segments from the drawing canvas
		foreach (UIWidget child in drawingCanvas.children)
		{
			// Names are compared case-insensitively, so "dot3" and "DOT3" are both collected as
			// dots.
			if (child.name.ToLower().StartsWith(NodePrefix.ToLower()))
			{
				mDots.Add(child);
			}
			if (child.name.ToLower().StartsWith(SegmentPrefix.ToLower()))
			{
				mSegments.Add(child);
			}
		}
		
		// Move node and segments, configure the look
		PrepareNodes(originalNode, originalNodeCaption);
		PrepareSegments();
		
		
		// The finished canvas is moved under the container and hidden until the last dot is
		// clicked.
		mFinishedCanvas.ChangeParent(mContainer);
		mFinishedCanvas.visible = false;		
		
	}
	
	
	// Set nodes properly
	void PrepareNodes(UISubPicture nodeTemplate, UITextArea captionTemplate)
	{
		
		// If our picture is closed, we need to add an extra dot that will be visible at the end
		if (mDots.Count > 0 && mImageClosed == true)
		{
			int currentNode = mDots.Count;
			UISubPicture closingDot = mContainer.AddWidget<UISubPicture>(NodePrefix + (currentNode));
			closingDot.region.SetRect(mDots[0].relativeRect);
			mDots.Add(closingDot);
		}
		
		// Prepare each node for the picture
		foreach (UIWidget child in mDots)
		{
			CreateNode(child as UISubPicture, nodeTemplate, captionTemplate);
		}		
		
	}
	
	// Make one node using perfect rectangle for collision, using template node and caption
	void CreateNode(UISubPicture pDot, UISubPicture pNodeTemplate, UITextArea pCaptionTemplate)
	{
		
		Vector2 newPosition;
		newPosition = new Vector2();
		
		// Substract to show dots centered at the vertices.
		newPosition.x = pDot.position.x - mDotDeviation;
		newPosition.y = pDot.position.y - mDotDeviation;
		
		if (newPosition.x < 0.0f)
		{
			newPosition.x = 0.0f;
		}
		if (newPosition.y < 0.0f)
		{
			newPosition.y = 0.0f;
		}
		
		// Create a square of mDotDeviation pixels both sides, for collision detection
		Rect newRect = new Rect(newPosition.x, newPosition.y, mDotDeviation * 2, mDotDeviation * 2);
		
		pDot.region.SetRect(newRect);
		
		// Dot names must be NodePrefix followed by a whole number, otherwise Convert throws here.
		int currentDot = Convert.ToInt32(pDot.name.Substring(NodePrefix.Length));
		// Renamed in NodePrefix's own case, which the clicks and lookups below compare with.
		pDot.name = NodePrefix + currentDot;
		
		// Add the node template texture to the dot
		if (pNodeTemplate != null)
		{
			pDot.skin = pNodeTemplate.skin;
			pDot.SetFace(pNodeTemplate.face.name, true);
		}
		
		// If the caption widget is there, set up basic values, adding 1 to labels, since we start at 0
		if (pCaptionTemplate != null)
		{
			UITextArea nodeText = pDot.AddWidget<UITextArea>(pDot.name + CaptionSuffix);
			
			nodeText.verticalPadding = pCaptionTemplate.verticalPadding;
			nodeText.font = pCaptionTemplate.font;
			nodeText.alignment = pCaptionTemplate.alignment;
			nodeText.textColor = pCaptionTemplate.textColor;
			nodeText.eventHandling = (uint)UIWidget.EventHandling.None;
			nodeText.layer = pDot.layer + 1;
			//We add 1 since list is indexed from 0.
			nodeText.text = (currentDot + 1).ToString();
		}
		
		pDot.ChangeParent(mContainer);
		
		//Determines whether an image to connect the dots is closed or not. If its closed, the endpoint is the same as the initiap point. If its open, its different.
		if(currentDot == mDots.Count - 1 && mImageClosed == true)
		{
			pDot.visible = false;	
		}
		else
		{
			pDot.visible = true;
		}
		
		pDot.AddScript<USEventListener>().onMouseButton = HandleNodeClick;
		
	}
	
	// Set background pieces properly
	void PrepareSegments()
	{
		foreach (UIWidget child in mSegments)
		{
			child.ChangeParent(mContainer);	
		}
	}
		
	#endregion	
	
	#region Interaction Methods
	
	
	#region Nodes
	
	// Handle clicking on nodes
	void HandleNodeClick(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if (isDown) 
		{
			// Only parse up-click, since pressing will be handled by alternate script afterwards.
			return;
		}
		
		// Only dots get this handler, so the widget name is always NodePrefix plus an index.
		int nodeClicked = int.Parse(widget.name.Replace(NodePrefix, string.Empty));
		
		// If there haven't been a node clicked, verify first one
		if(mLastCorrectNode == null)
		{
			// The first correct click has to be on dot 0; any other dot is marked wrong.
			if(nodeClicked == 0)
			{
				ClickCorrectNode(nodeClicked);
			}
			else
			{
				ClickWrongNode(widget);
			}
			return;			
		}
		// Otherwise verify next node.
		else
		{
			// Get last correct node id
			int lastNode = nodeClicked - 1;
			
			if(mLastCorrectNode.name == NodePrefix + lastNode)
			{
				ClickCorrectNode(nodeClicked);
			}
			else
			{
				ClickWrongNode(widget);
			}
			
		}
		
	}
	
	void HandleFinishedCanvasClick (UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if (isDown) 
		{
			return;
		}
		
		if (microgameWidget != null) 
		{
			microgameWidget.DestroySelf();
		}
		
		NotificationService<System.String>.Notify(winMessage, string.Empty, NotificationMode.DONT_REQUIRE_LISTENER);
				
		Destroy(gameObject);
		
	}
	
	#endregion
	
	#region Nodes clicking methods
	
	// Reveal the right piece of background and finish if clicked the last node
	void ClickCorrectNode(int pNodeId)
	{
		mLastCorrectNode = mDots.Find(elem => elem.name == NodePrefix + pNodeId);		

		ShowPieceOfBackground(pNodeId);
		
		if(pNodeId == (mDots.Count - 1))
		{
			mFinishedCanvas.visible = true;
			mFinishedCanvas.AddScript<USEventListener>().onMouseButton = HandleFinishedCanvasClick;
		}
		else if(pNodeId == 0 && mImageClosed == true)
		{
			// For closed pictures, dot 0 is hidden and the closing dot at the same spot becomes
			// clickable.
			SetFirstDotAsLast();
		}
		
	}
	
	void SetFirstDotAsLast()
	{
		mDots[0].visible = false;
		mDots[mDots.Count - 1].visible = true;
	}
	
	// Play animation on widget if wrong node was clicked
	void ClickWrongNode(UIWidget widget)
	{
		UITextArea highlight = widget.FindWidget(widget.name + CaptionSuffix) as UITextArea;
		
		if(highlight == null)
		{
			return;
		}
		
		// The caption turns red, and USChangeTextColorTimer sets it back to black after its timer.
		highlight.textColor = WrongNumberColor;
		highlight.AddScript<USChangeTextColorTimer>();
	}
	
	#endregion
	
	// Show segments
	void ShowPieceOfBackground(int nodeClicked)
	{
		UIWidget newSegment = mSegments.Find(elem => elem.name == SegmentPrefix + nodeClicked);
		
		if(newSegment == null)
		{
			return;
		}
		
		newSegment.visible = true;
	}
	
	#endregion
	
}
