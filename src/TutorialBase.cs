/*
 * Base for tutorials that show a single shared arrow widget next to a named UI element and pass
 * mouse clicks to subclasses. Start registers OnMouseButton with the Mouse service. The static
 * CleanUp unregisters it and destroys the arrow, so at most one arrow exists across all tutorials.
 */
using UnityEngine;

public abstract class TutorialBase
{
	#region Protected Members
	protected UIWidget mTargetIcon = null;
	protected string mHeaderTexture = "UI/skins/Main_Texture2.txt";
	#endregion
	
	#region Private Members
    private float mDistPixel = 58f;
	#endregion
	
	#region Static Public Members
	/// <summary>
	/// Shared by all tutorials; null means no tutorial arrow is showing.
	/// </summary>
	public static UISubPictureRotated arrow = null;
	#endregion
		
	#region Public Methods
	public virtual void Start(GSFOID mission)
	{
		Mouse.Instance.AddOnButton(10012, OnMouseButton);
	}
	
	public static void CleanUp()
	{
		if (arrow != null)
		{
			// Removed by id 10012, the same id that Start registers with.
			Mouse.Instance.RemoveOnButton(10012);
			HUDManager.Instance.ToggleTutorialArrow(false);
			arrow.DestroySelf();
			arrow = null;
		}
	}
	
	public virtual bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
        return false;
	}
	
	protected bool ArrowExist()
	{
		return arrow != null;
	}
	#endregion
	
	#region Protected Methods
	
	/// <summary>
	/// Places the arrow under arrowWidgetName, centred on a point offset from the target's
	/// half-size. Example: a 100×40 target gives (50,20), and direction up adds 58 to give (50,78).
	/// A 32×32 arrow is then set at x=50−16−padX and y=78−16−padY, with the padding dropped in full
	/// screen. Nothing is created if either widget is missing.
	/// </summary>
	protected void PointArrow(string widgetName, string arrowWidgetName, string arrowFace, Vector2 direction)
	{
		mTargetIcon = UIManager.Instance.root.FindWidget(widgetName);

		if (mTargetIcon != null)
		{
			Vector2 tempPt = CalculatePosition(mTargetIcon);
			tempPt = CalculatePt(tempPt, direction);

			UIWidget arrowParent = UIManager.Instance.root.FindWidget(arrowWidgetName);
			if (arrowParent != null)
			{

				arrow = arrowParent.AddWidget<UISubPictureRotated>("Tutorial Arrow");
				arrow.skin = UIManager.Instance.GetSkin(mHeaderTexture);
				arrow.SetFace(arrowFace, false);
				arrow.eventHandling = (uint)UIWidget.EventHandling.None;
				// A high layer keeps it above other widgets, and event handling None lets clicks reach the
				// target beneath.
				arrow.layer = 100;

				Vector2 size = arrow.face.size;
				arrow.region.SetRect(tempPt.x - (GameSettings.isFullScreen ? 0 : UIManager.Instance.padding.x) - size.x / 2,
					tempPt.y - (GameSettings.isFullScreen ? 0 : UIManager.Instance.padding.y) - size.y / 2, size.x, size.y);
			}
		}
	}

	protected Vector2 CalculatePosition(UIWidget widget)
	{

        // The result is half the widget's calculated size, a local offset rather than a screen
        // position.
        float newPosX = widget.region.calculatedWidth / 2;
        float newPosY = widget.region.calculatedHeight / 2;
        return new Vector2(newPosX, newPosY);
    }

    protected Vector2 CalculatePt(Vector2 pt, Vector2 direction)
    {
        Vector2 newPt = new Vector2();
        newPt = pt + direction * mDistPixel;
        return newPt;
    }
	#endregion
}
