/*
 * Sets up the main camera with a 10-unit far plane and the raycast layer. It adds a LineRenderer
 * to the camera object, whose material uses the shader named by mouseTrailShaderName. Window
 * resize notifications are forwarded to OnResizeWindow until DeInitializeCamera removes the
 * listener.
 */
using UnityEngine;

public class MgConnectTheDotsMainCameraScript : MgConnectTheDotsCameraScript
{
    #region Variables
	private float mFarPlane = 10.0f;
    private string mMouseTrailShaderName = string.Empty;
    #endregion //Variables


    #region Properties
    public override string cameraName
    {
        get { return "MgConnectTheDots_PlayerMainCamera"; }
    }

    public string mouseTrailShaderName
    {
        get { return mMouseTrailShaderName; }
        // Read only in InitializeCamera, so it must be set before that call; an unknown name
        // leaves the LineRenderer's material unchanged.
        set { mMouseTrailShaderName = value; }
    }
    #endregion //Properties


    #region CustomMethods
    public override void InitializeCamera()
    {
        base.InitializeCamera();

        mCameraObject.GetComponent<Camera>().far = mFarPlane;
        cameraObject.layer = raycastLayer;

        LineRenderer tLineRenderer = cameraObject.AddComponent<LineRenderer>();
        if (tLineRenderer != null)
        {
            Shader tShader = Shader.Find(mMouseTrailShaderName);
            if (tShader != null)
            {
                tLineRenderer.material = new Material(tShader);
            }
        }
        else
        {
            Debugger.LogError("MgConnectTheDotsMouseTrailCameraScript: Failed to add LineRenderer scrirpt");
        }

        // Each InitializeCamera adds one listener, so it must be paired with one
        // DeInitializeCamera.
        NotificationService<bool>.AddListener(NotificationEventName.WindowResize, WindowResizeHandler);	
	}

    private void WindowResizeHandler(bool param)
    {
        OnResizeWindow();
    }

    public override void DeInitializeCamera()
    {
        base.DeInitializeCamera();

        NotificationService<bool>.RemoveListener(NotificationEventName.WindowResize, WindowResizeHandler);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Positions the camera after the base Start has run.
        UpdateCameraPosition();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion //CustomMethods
}
