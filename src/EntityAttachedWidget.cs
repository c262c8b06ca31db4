/*
 * Keeps a UI widget pinned over a game object each frame. LateUpdate projects the collider's
 * centre plus offset to the screen and places the widget there, hiding it when the point is out of
 * range, behind the camera or off screen. The widget is created on enable if none was assigned,
 * and destroyed with the object.
 */
using UnityEngine;

public class EntityAttachedWidget : MonoBehaviour
{
    public int screenOffset = 50;
    public float visibleRadius = 10f;

    public bool alignBottom = false;
    public bool alignTop = false;

    protected UIWidget mWidget;
    private Vector3 mOffset = new Vector3(0, 0, 0);

    public Vector3 offset
    {
        get
        {
            return mOffset;
        }
        set
        {
            mOffset = value;
        }
    }

    public UIWidget widget
    {
        get { return mWidget; }
        set { mWidget = value; }
    }

    void OnEnable()
    {
        if (mWidget == null)
            mWidget = UIManager.Instance.root.AddWidget<UIWidget>(gameObject.name + " name widget");
        // Starts hidden; Calculate shows it on the first frame the point is visible.
        mWidget.layer = -1;
        mWidget.visible = false;
    }

    void LateUpdate()
    {
        Calculate();
    }

    protected virtual void Calculate()
    {
        Vector3 pos3 = GetComponent<Collider>().bounds.center;
        pos3 += offset;
        Calculate(pos3);
    }

    protected virtual void Calculate(Vector3 pos3)
    {
        float nearClipPlane = CameraManager.Instance.activeCamera.nearClipPlane;
        // Range is measured from the near clip plane, so visibleRadius 10 with a near plane of 0.3
        // shows the widget up to 10.3 units away; a dot product of 0 or less with the camera's
        // forward means the point is behind the camera.
        Vector3 distVector = (pos3 - CameraManager.Instance.activeCamera.transform.position);
        //check to see if stuff is behind camera or too far away
        if ((distVector.magnitude - nearClipPlane) < visibleRadius &&
            (Vector3.Dot(distVector, CameraManager.Instance.activeCamera.transform.rotation * Vector3.forward) > 0f))
        {
            Vector2 pos = CameraManager.Instance.activeCamera.WorldToScreenPoint(pos3);
            // Screen points have y rising from the bottom; this flips to top-down UI coordinates
            // and lifts by screenOffset, so height 1080, y 600 and offset 50 give 430.
            pos.y = Screen.height - screenOffset - pos.y;

            //Only display it if it is on the screen
            if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height)
            {
                Vector2 contentSize = GetContentSize();

                // `empty` template is nothing to display, so bail!
                if (contentSize.x == 0.0f && contentSize.y == 0.0f)
                {
                    // Returns without touching visible, so the widget keeps its previous
                    // visibility.
                    return;
                }

                // Centres the content on the point; with alignBottom, a 40-high widget at y 430
                // sits at 370, and with alignTop at 490.
                float centerX = pos.x - contentSize.x * 0.5f;
                float centerY = pos.y - contentSize.y * 0.5f;

                if (alignBottom == true)
                    centerY = pos.y - (contentSize.y * 1.5f);
                else if (alignTop == true)
                    centerY = pos.y + (contentSize.y * 1.5f);

                // Only the position is divided by resolutionScale; the size is passed unscaled.
                mWidget.region.SetRect(centerX / UIManager.Instance.resolutionScale,
                                        centerY / UIManager.Instance.resolutionScale,
                                        contentSize.x, contentSize.y);
                mWidget.visible = true;
                return;
            }
        }
        mWidget.visible = false;
    }

    /// <summary>
    /// Overridable; the base uses the widget's own calculated size.
    /// </summary>
    protected virtual Vector2 GetContentSize()
    {
        return new Vector2(mWidget.region.calculatedWidth, mWidget.region.calculatedHeight);
    }

    void OnDestroy()
    {
        if (mWidget == null)
        {
            return;
        }

        mWidget.DestroySelf();
        mWidget = null;
    }

    /// <summary>
    /// Template is delegated to the widget, which exists only after OnEnable has run or a widget
    /// was assigned.
    /// </summary>
    public void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Offset"))
        {
            offset = node.AsVector3();
        }
        else if (node.TagIs("Template"))
        {
            mWidget.SerializeFrom(node);
        }
    }
}
