/*
 * Keeps a top-down background for a masked minimap and moves it as the camera moves. OnEnable
 * makes this the singleton, builds the mask material and creates a hidden orthographic snapshot
 * camera. That camera covers four times this camera's orthographic size and renders into a
 * 1024x1024 render texture. TakeSnapShot copies that texture into a Texture2D, which feeds both
 * the material and a flat plane on layer 10 that this camera sees. Each Update passes the camera's
 * offset from the snapshot centre to the material, and starts a new snapshot once the camera moves
 * far enough from that centre. OnEnable must run first, because Update and TakeSnapShot use the
 * snapshot camera and material it creates.
 */
using System.Collections;
using UnityEngine;

public class MiniMapCameraScript : MonoBehaviour
{
  private static MiniMapCameraScript mInstance = null;
  
  public static MiniMapCameraScript Instance
  {
    get
    {
      return mInstance;
    }
  }
	/// <summary>
	/// Written into the material's AspectRatio every Update and after each snapshot, replacing the
	/// 1 / aspect value set in OnEnable.
	/// </summary>
	public float mRatio = 1.41633f;
//this is a specific ratio for the lift map

  Matrix4x4 mOrthoMat;
  RenderTexture mSnapShotRenderTexture;
  GameObject mSnapShotObj;
  Camera mSnapShotCamera;
  Material mMaterial;
  Texture2D backgroundTexture;
  public void OnEnable()
  {
    // If another instance is registered, that older component is destroyed at once, so the newest
    // enabled one is the singleton.
    if (mInstance != null && mInstance != this)
    {
      DestroyImmediate(mInstance);
    }
    mInstance = this;

    GetComponent<Camera>().pixelRect = new Rect(0, 0, 256, 256);
    // This camera draws layers 9 and 10, and layer 10 holds the follow-up plane that shows the
    // snapshot.
    GetComponent<Camera>().cullingMask = (1 << 9) | (1 << 10);

    MaskTexture = DownloadManager.LoadFromResources( "RadialMask" ) as Texture2D;

    mMaterial = new Material(Shader.Find("MiniMapRenderShader"));
    mMaterial.SetMatrix("_MVPMatrix",Matrix4x4.identity);
    mMaterial.SetTextureOffset("OffSet", new Vector2(0f, 0f));
    // Uses the same shader property names that Update and TakeSnapShot later overwrite.
    mMaterial.SetFloat("AspectRatio", 1 / GetComponent<Camera>().aspect);
    mMaterial.SetTexture("_MaskTex",MaskTexture);

    mSnapShotObj = new GameObject("MiniMapSnapShotObject");
    mSnapShotObj.transform.parent = gameObject.transform;
    mSnapShotCamera = mSnapShotObj.AddComponent<Camera>();
    if (mSnapShotCamera)
    {
        mSnapShotCamera.enabled = false;
      mSnapShotCamera.orthographic = true;

      // The clear colour has zero alpha, so areas with no geometry stay transparent in the
      // snapshot.
      mSnapShotCamera.backgroundColor = new Color(0, 0, 0, 0);
      mSnapShotCamera.clearFlags = CameraClearFlags.Color;
      // Leaves out layer 10 so the plane showing the previous snapshot is not captured in the next
      // one.
      mSnapShotCamera.cullingMask = ~(1 << 10);
      mSnapShotRenderTexture = new RenderTexture(1024, 1024, 32);
      mSnapShotRenderTexture.name = "mSnapShotRenderTexture";
      mSnapShotCamera.targetTexture = mSnapShotRenderTexture;
      // The coroutine is started by name so that StopCoroutine("TakeSnapShot") can stop it.
      StartCoroutine("TakeSnapShot");
    }
  }

  public void OnDisable()
  {
    StopCoroutine("TakeSnapShot");
    if (mSnapShotObj)
    {
      Destroy(mSnapShotObj);
    }
    if (mSnapShotRenderTexture)
    {
      mSnapShotRenderTexture.Release();
      Destroy(mSnapShotRenderTexture);
    }
    if (mMaterial)
    {
      Destroy(mMaterial);
    }
  }
  
	
    public void Update()
	{
		// Subtracts the point each transform maps its own position to and divides by the
		// snapshot's orthographic size, so the shader offset is in snapshot half-height units.
		Vector3 v = transform.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint3x4(transform.GetComponent<Camera>().transform.position) - mSnapShotCamera.transform.localToWorldMatrix.MultiplyPoint3x4(mSnapShotCamera.transform.position);
        v /= mSnapShotCamera.orthographicSize;
        mMaterial.SetVector("OffSet", new Vector4(v.x, v.y, 0, 1));
        mMaterial.SetFloat("AspectRatio", mRatio);
		
		Vector3 vector = transform.GetComponent<Camera>().transform.position;
        // An orthographic view-projection maps the snapshot's view to -1..1. A value beyond 0.5
        // means the camera has passed half way to the snapshot's edge: with size 40, that is 20
        // units vertically.
        Matrix4x4 viewProjection = mSnapShotCamera.projectionMatrix * mSnapShotCamera.worldToCameraMatrix;
        vector = viewProjection.MultiplyPoint3x4(vector);
        if (Mathf.Abs(vector.x) > 0.5)
        {
            // StartCoroutine runs the body up to its first yield at once, so the snapshot camera
            // is recentred before this frame ends and the check does not fire again.
            this.StartCoroutine("TakeSnapShot");
        }
        else if (Mathf.Abs(vector.y) > 0.5)
        {
            this.StartCoroutine("TakeSnapShot");
        }
	}
	public IEnumerator TakeSnapShot()
	{
		// Reparenting here undoes the detach at the end of the previous snapshot.
		mSnapShotObj.transform.parent = gameObject.transform;
        mSnapShotCamera.orthographicSize = (transform.GetComponent<Camera>().orthographicSize) * 4;
        mSnapShotCamera.aspect = (transform.GetComponent<Camera>().aspect);
        mSnapShotCamera.transform.position = transform.GetComponent<Camera>().transform.position;
        mSnapShotCamera.transform.rotation = transform.GetComponent<Camera>().transform.rotation;
        // Rendering and ReadPixels wait until the end of the frame; ReadPixels reads from
        // RenderTexture.active, set just below.
        yield return new WaitForEndOfFrame();
        mSnapShotCamera.Render();
        Vector3 v = transform.GetComponent<Camera>().transform.localToWorldMatrix.MultiplyPoint3x4(transform.GetComponent<Camera>().transform.position) - mSnapShotCamera.transform.localToWorldMatrix.MultiplyPoint3x4(mSnapShotCamera.transform.position);
        v /= mSnapShotCamera.orthographicSize;
        RenderTexture.active = mSnapShotRenderTexture;
        // The texture is created once and then overwritten, so the follow-up plane's material,
        // which holds this same object, shows each new snapshot.
        if (!backgroundTexture)
        {
            backgroundTexture = new Texture2D(1024, 1024);
        }
        backgroundTexture.ReadPixels(new Rect(0, 0, 1024, 1024), 0, 0);
        backgroundTexture.Apply();
        RenderTexture.active = null;
        mMaterial.SetTexture("_backGroundTexture", backgroundTexture);
        mMaterial.SetVector("OffSet", new Vector4(v.x, v.y, 0, 1));
        mMaterial.SetFloat("AspectRatio", mRatio);
        // Once detached, the snapshot camera stays where the capture was taken, so Update can
        // measure how far this camera has moved from it.
        mSnapShotObj.transform.parent = null;

        CreateFollowUpObj();

        StopCoroutine("TakeSnapShot");
	}

    Texture2D MaskTexture;
    GameObject followUp;
    /// <summary>
    /// Sets the plane's texture only when the plane is first created. On every call the plane is
    /// placed 5 units below the snapshot camera and scaled to cover its view: with orthographic
    /// size 40, aspect 1 and a mesh 10 units wide, scale is 80 / 10 = 8 on x and z.
    /// </summary>
    public void CreateFollowUpObj() {
        if (!followUp) {
            followUp = GameObject.CreatePrimitive(PrimitiveType.Plane);
            // reset name and move up!
            followUp.name = "minimapSnapShotFollowUpObj";
            followUp.GetComponent<Renderer>().material.mainTexture = backgroundTexture;
        }

        followUp.transform.position = mSnapShotCamera.transform.position;
        followUp.transform.position -= new Vector3(0, 5, 0);
        followUp.transform.rotation = Quaternion.Euler(0, 180, 0);

        Vector3 planeSize = followUp.GetComponent<MeshFilter>().mesh.bounds.size;
        float cameraSize = mSnapShotCamera.orthographicSize;
        float cameraaspect = mSnapShotCamera.aspect;
        float cameraActualOrthographicSizeY = (cameraSize) * 2f;
        float cameraActualOrthographicSizeX = cameraActualOrthographicSizeY * cameraaspect;
        float planeActualSizeX = planeSize.x;
        float planeActualSizeZ = planeSize.z;
        float scaleX = cameraActualOrthographicSizeX / planeActualSizeX;
        float scaleZ = cameraActualOrthographicSizeY / planeActualSizeZ;
        followUp.layer = 10;    // Mini map layer in the scene
        // A y scale of zero flattens the plane.
        followUp.transform.localScale = new Vector3(scaleX, 0, scaleZ);
    }
}
