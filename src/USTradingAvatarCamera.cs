using UnityEngine;

public class USTradingAvatarCamera : MonoBehaviour
{
	private bool mAdjusted;
	/// <summary>
	/// Default used until SetCullingMask is called.
	/// </summary>
	private int mCullingMask = RaycastLayer.Avatar;
	private Material mMaterial;
	private Texture2D mMaskTexture;
	private GameObject mParent;
	private UIRenderTexture mUIRenderTexture;
	private RenderTexture mRenderTexture;
	private Vector3 mCameraLocalPos = Vector3.zero;

	public void SetRenderTexture(string widgetName)
	{
		mUIRenderTexture = UIManager.Instance.root.FindWidget(widgetName) as UIRenderTexture;
	}

	public void SetCullingMask(int mask)
	{
		mCullingMask = mask;

		// if we is added after start is called on us we need to be sure to update the camera
		if (GetComponent<Camera>() != null)
			GetComponent<Camera>().cullingMask = mCullingMask;
	}

	void Start()
	{
		mCameraLocalPos = transform.localPosition;
		// make sure we are camera is clear, so the canvas wont show through if the player gets in front
		GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		GetComponent<Camera>().backgroundColor = new Color(0, 0, 0, 0);
		GetComponent<Camera>().depth = 1;

		mMaskTexture = DownloadManager.LoadFromResources("AWResources/Profile_Player_Mask") as Texture2D;

		// create our render texture target if it doesn't already exist
		if (mRenderTexture == null)
		{
			// Created once per camera. Its size is fixed and does not follow the widget size.
			mRenderTexture = new RenderTexture(218, 156, 32);
			mRenderTexture.name = "TradingAvatarCamTex";
		}

		GetComponent<Camera>().targetTexture = mRenderTexture;

		if (transform.parent != null && transform.parent.parent != null)
			mParent = transform.parent.parent.gameObject;
	}

	void Update()
	{
		// When the grandparent changes, the camera is turned back on and given its mask again.
		if (transform.parent != null && transform.parent.parent != null)
		{
			if (mParent != transform.parent.parent.gameObject)
			{
				mParent = transform.parent.parent.gameObject;

				GetComponent<Camera>().enabled = true;
				GetComponent<Camera>().cullingMask = mCullingMask;
			}
		}

		// Keeps the starting local position until the widget gets the texture, then stops
		// adjusting.
		if (mAdjusted || transform.parent == null) return;

		transform.localPosition = mCameraLocalPos;

		if (mUIRenderTexture != null)
		{
			// we found our widget and our render target. Set it in the widget then call it adjusted
			mUIRenderTexture.texture = mRenderTexture;
			mAdjusted = true;
		}
	}

	void OnDestroy()
	{
		if (mMaterial != null)
			DestroyImmediate(mMaterial, true);

		// need to programmatically release the render texture in case we create new ones. 
		if (mRenderTexture != null)
			mRenderTexture.Release();

		// Destroys the texture shown in the widget and clears the reference, so the widget does
		// not show a released texture.
		if (mUIRenderTexture != null && mUIRenderTexture.texture != null)
		{
			Destroy(mUIRenderTexture.texture);
			mUIRenderTexture.texture = null;
		}
	}

	/// <summary>
	/// The material is built lazily on the first frame. Each frame is drawn through the mask into
	/// the render texture.
	/// </summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (mMaterial == null)
		{
			mMaterial = new Material(Shader.Find("Portrait Mask"));
			mMaterial.SetTexture("_Mask", mMaskTexture);
			mMaterial.SetTexture("_MainTex", source);
		}

		Graphics.Blit(source, mRenderTexture, mMaterial);
	}
}
