/*
 * Holds a list of points and a colour, and every frame copies them with the start and end widths
 * into the LineRenderer on the camera object. That camera object belongs to the
 * MgConnectTheDotsMainCameraScript on the same GameObject. Other code draws by adding points to
 * the live list returned by linePoints and calls ClearLines to empty it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MgConnectTheDotsLineRendererScript : MonoBehaviour
{
    #region Variables
    private List<Vector3> mLinePoints = new List<Vector3>();
    private Color mLineColor = new Color(1.0f, 1.0f, 1.0f);

    public float mStartWidth = 0.05f;
    public float mEndWidth = 0.05f;
    public float trailOffset = 0.25f ;
    #endregion //Variables


    #region Properties
    public Color lineColor
    {
        get { return mLineColor; }
        set { mLineColor = value; }
    }

    public List<Vector3> linePoints
    {
        get { return mLinePoints; }
    }
    #endregion //Properties


    #region CustomMethods
    private void Awake()
    {
    }

    private void Update()
    {
        UpdateLine();
    }

    private void UpdateLine()
    {
        MgConnectTheDotsMainCameraScript tCameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        // With no camera script on this GameObject the update silently does nothing; a missing
        // LineRenderer is logged every frame instead.
        if ( tCameraScript != null )
        {
            LineRenderer tLineRenderer = tCameraScript.cameraObject.GetComponent<LineRenderer>();

            if (tLineRenderer != null)
            {
                tLineRenderer.SetWidth(mStartWidth, mEndWidth);
                // The vertex count is reset from the list each frame, so an empty list draws
                // nothing.
                tLineRenderer.SetVertexCount(mLinePoints.Count);
                tLineRenderer.SetColors(mLineColor, mLineColor);

                //This is required to change the colour dynamically
                if (tLineRenderer.material != null)
                {
                    tLineRenderer.material.color = mLineColor;
                }

                for (int i = 0; i < mLinePoints.Count; ++i)
                {
                    tLineRenderer.SetPosition(i, mLinePoints[i]);
                }
            }
            else
            {
                Debugger.LogError("MgConnectTheDotsLineRendererScript.mLineRenderer = null");
            }
        }
    }

    private void OnDestroy()
    {
        Destroy(gameObject.GetComponent<LineRenderer>());
    }


    public void ClearLines()
    {
        if (mLinePoints != null)
        {
            mLinePoints.Clear();
        }
    }
    #endregion //CustomMethods
}
