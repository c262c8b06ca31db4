/*
 * Each UI update hit-tests the pointer against the screen nix with the nix's own camera. While the
 * pointer is over the nix, the cursor shows grab faces, and the first left click is passed to the
 * nix's GameNixController.
 */
using System.Collections.Generic;
using UnityEngine;

public class USGameNixTexture : UIScript
{
    #region Private Fields

    private bool mClicked = false;

    private GameObject mNix = null;

    private Dictionary<GameObject, GameObject> mObjectUnderMouse = new Dictionary<GameObject, GameObject>();

    private RaycastHit mHit = new RaycastHit();

    private Camera mCamera = null;

    #endregion Private Fields

    #region Public Properties

    public GameObject nix
    {
        get
        {
            return mNix;
        }
        set
        {
            mNix = value;
            // NixManager parents the nix under its camera, so the camera is taken from the parent;
            // a null nix leaves no camera, which turns OnUpdate off.
            mCamera = (mNix != null) ? mNix.transform.parent.GetComponent<Camera>() : null;
        }
    }
    #endregion Public Properties

    #region Public Override Functions

    public override void OnUpdate(bool dimensionsChanged)
    {
		if (mCamera != null)
		{
			Ray ray;
			Vector2 mousePosition = Mouse.Instance.position;
			// Flipped against screen height because ScreenPointToRay counts y from the bottom.
			mousePosition.y = Screen.height - mousePosition.y;
			ray = mCamera.ScreenPointToRay(mousePosition);

			// Cleared every update and set only while the ray hits, so it tracks hovering rather
			// than a finished click.
			NixManager.Instance.gameNixClicked = false;
			if (NixManager.Instance.IsGameNixAllowed())
			{
				USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
				if (cursor != null)
				{
					cursor.ResetFaces();
					// Use BiDirectionalRaycast to prevent Nix getting hidden behind building panels
					if (Mouse.Instance.isInsideWindow && Tools.BiDirectionalRaycast(ray.origin, ray.direction, mCamera.far, ref mHit, mCamera.cullingMask, ref mObjectUnderMouse))
					{
						GameObject hitObj = mHit.transform.gameObject;
						if (hitObj != null)
						{
							NixManager.Instance.gameNixClicked = true;
							cursor.SetFaces(CursorManager.grabOverFace, CursorManager.grabClickFace);
							
							// mClicked latches, so OnMouseDown reaches the controller only once
							// for this widget.
							if (!mClicked && Input.GetKeyDown(KeyCode.Mouse0))
							{
								mClicked = true;
								GameNixController controller = mNix.GetComponent<GameNixController>();
								if (controller != null)
								{
									controller.OnMouseDown();
								}
							}
						}
					}
				}
			}
		}
    }

    public override void OnDestroy()
    {
        NixManager.Instance.gameNixClicked = false;
        USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (cursor != null)
        {
            cursor.ResetFaces();
        }
    }

    #endregion Public Override Functions
}
