/*
 * Runs a microgame where the player draws a gesture in one of eight named directions. Awake sets
 * the win and lose message names, makes sure a USGestureDetection component exists and starts
 * loading the layout. SetConfiguration turns the direction name into an angle and starts listening
 * for OnGesture. The layout can arrive before or after SetConfiguration, so both call
 * updateArrowUI, which does nothing until the widget exists. A gesture posts the win message and
 * destroys the widget and this object.
 */
using System;
using UnityEngine;

public class GestureGame : MicroGameBehaviour
{
	private USGestureDetection gestureScript;
	
	private string direction = string.Empty;

	void Awake()
	{
		winMessage = "WinGestureGame";
		loseMessage = "LoseGestureGame";

		gestureScript = gameObject.GetComponent<USGestureDetection> ();
		if (gestureScript == null) gestureScript = gameObject.AddComponent<USGestureDetection> ();

		DownloadManager.LoadAsset("UI/Layouts/Task/MicroGesture_Layout.txt", new DownloadManager.LoadAssetCallback(LayoutLoaded), typeof(TreeNode));
	}

	public void SetConfiguration(IMicrogameConfiguration pconfig)
	{
		GestureGameConfiguration cfg = pconfig as GestureGameConfiguration;
		direction = cfg.direction;

		Vector2 directionVector = new Vector2(0.0f, 0.0f);
		// An unknown or empty name leaves the zero vector, which takes the error branch below.
		if (!string.IsNullOrEmpty(direction))
		{
			switch(direction)
			{
				case "Top":
					directionVector.x = 0.0f;
					directionVector.y = 1.0f;
					break;
				case "TopRight":
					directionVector.x = 1.0f;
					directionVector.y = 1.0f;
					break;
				case "Right":
					directionVector.x = 1.0f;
					directionVector.y = 0.0f;
					break;
				case "BottomRight":
					directionVector.x = 1.0f;
					directionVector.y = -1.0f;
					break;
				case "Bottom":
					directionVector.x = 0.0f;
					directionVector.y = -1.0f;
					break;
				case "BottomLeft":
					directionVector.x = -1.0f;
					directionVector.y = -1.0f;
					break;
				case "Left":
					directionVector.x = -1.0f;
					directionVector.y = 0.0f;
					break;
				case "TopLeft":
					directionVector.x = -1.0f;
					directionVector.y = 1.0f;
					break;
			}
		}

		if (directionVector.magnitude != 0)
		{
			// Atan2 gives the angle in degrees. For example, TopLeft (-1, 1) gives 135 and Bottom
			// (0, -1) gives -90.
			gestureScript.LineAngle = Mathf.Rad2Deg * Mathf.Atan2 (directionVector.y, directionVector.x);
		}
		else
		{
			Debug.LogError("Wrong gesture direction");
			gestureScript.LineAngle = 0.0f;
		}

		updateArrowUI();
		NotificationService<object>.AddListener ("OnGesture", gestureOK);
		gestureScript.ShowGesture ();
	}
	
	public void gestureOK (object obj)
	{
		// The listener is removed first, so a later OnGesture cannot report a second win.
		NotificationService<object>.RemoveListener ("OnGesture", gestureOK);

		NotificationService<string>.Notify (winMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
		microgameWidget.DestroySelf ();
		Destroy(gameObject);
	}
	
	public void LayoutLoaded(string path, object treeNode, object windowType)
	{
		UIManager.Instance.SerializeFrom( treeNode as TreeNode );

		microgameWidget = UIManager.Instance.root.FindWidget("root uiwidget MicroGesture_Layout");
		UIButton exitButton = microgameWidget.FindWidget("Exit Button") as UIButton;
		// The exit button closes the microgame through CloseMG.
		exitButton.AddScript<USEvent>().OnMouseClickEvent = (a) => { CloseMG(); } ;

		updateArrowUI();
	}

	private void updateArrowUI()
	{
		if (microgameWidget != null)
		{
			// Turns off the detection script's own arrows while this layout shows the direction
			// arrow.
			gestureScript.displayArrows = false;
			
			UIWidget arrow = microgameWidget.FindWidget("MicroGesture");
			string arrowToString = string.Empty;
			// The matching widget is named "ArrowTo" plus the direction, for example
			// "ArrowToLeft". Because the match is exact, "ArrowToTopLeft" stays hidden for Left,
			// and an empty direction hides every arrow.
			if (!string.IsNullOrEmpty(direction)) arrowToString = "ArrowTo" + direction;
			
			foreach (UIWidget widget in arrow.children)
			{
				if (widget.name.Contains("ArrowTo"))
				{
					if (!string.IsNullOrEmpty(arrowToString) && widget.name.Equals(arrowToString))
					{
						widget.visible = true;
					}
					else
					{
						widget.visible = false;
					}
				}
			}
		}
	}
}
