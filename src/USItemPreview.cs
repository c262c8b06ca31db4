using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class displays an item in a 3d preview window.
/// </summary>
public partial class USItemPreview : UIScript
{
	/// <summary>
	/// Set only when the owner widget is a UIRenderTexture; the preview camera draws into its
	/// texture.
	/// </summary>
	private UIRenderTexture mOwner;
	private GameObject mPreviewRoot; // Contains camera & lighting, also does the rendering
	private GameObject mPreviewCamera;
	private GameObject mPreviewLighting;
	private GameObject mPreviewItem;
	private GameObject mPreviewAvatar;
	
	public USItemPreview()
	{
	}
	
	public override void OnInit()
	{
		// Notification to display, and set the model after init
        NotificationService<GSFAsset>.AddListener("DisplayPreview", DisplayPreview);
		
		if (owner is UIRenderTexture)
		{
			mOwner = owner as UIRenderTexture;
			// 256x256 colour target with a 32-bit depth buffer; the camera below renders into it.
			mOwner.texture = new RenderTexture(256, 256, 32);
			
			mPreviewRoot = new GameObject("Item Preview Root");
			// The preview rig sits 1000 units below the origin, away from the visible world scene.
			mPreviewRoot.transform.position = new Vector3(0, -1000, 0);

			// Create the render to texture camera setup
			mPreviewCamera = new GameObject();
			mPreviewCamera.AddComponent<Camera>();
			mPreviewCamera.name = "Preview Camera";
			// Camera and light both cull to the Hidden layer only, so models shown here must be on
			// that layer to appear.
			mPreviewCamera.GetComponent<Camera>().cullingMask = (1 << RaycastLayer.Hidden); // Anything in hidden layer is rendered
			mPreviewCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
			// Anything more than 25 units from the camera is clipped, so the framing below has to
			// keep the model inside that range.
			mPreviewCamera.GetComponent<Camera>().farClipPlane = 25.0f;
			mPreviewCamera.GetComponent<Camera>().fieldOfView = 60.0f;
			mPreviewCamera.AddComponent<RenderToTextureCamera>(); // Script that will continue to render to the texture
			
			// Parent camera to preview root
			mPreviewCamera.transform.parent = mPreviewRoot.transform;
			
			// Assign camera to GUI screen
			mPreviewCamera.GetComponent<Camera>().targetTexture = mOwner.texture;
			
			// Create the directional lighting
			mPreviewLighting = new GameObject();
			mPreviewLighting.name = "Preview Lighting";
			Light lightComp = mPreviewLighting.AddComponent<Light>();
			lightComp.type = LightType.Directional;
			lightComp.intensity = 0.5f;
			lightComp.cullingMask = (1 << RaycastLayer.Hidden); // Anything in hidden layer is lit
			Quaternion rot = new Quaternion();
			// Fixed light angle: 65 degrees down, turned 315 degrees around the vertical axis.
			rot.eulerAngles = new Vector3(65, 315, 0);
			mPreviewLighting.transform.rotation = rot; 
			// Parent lighting to preview root
			mPreviewLighting.transform.parent = mPreviewRoot.transform;
		}
		else
		{
			Debug.LogError("Script USItemPreview must be attached to a UIRenderTexture");
			// Without a render texture there is nowhere to draw, so the script removes itself and
			// never builds the rig.
			DestroySelf();
		}
	}
	
	public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		base.OnMouseMove(pos, delta, dragging);
		
		if (dragging && mPreviewItem != null)
		{
			// Horizontal drag spins the item about its vertical axis; moving right turns it the
			// opposite way because of the negated delta.
			mPreviewItem.transform.Rotate(new Vector3(0, -delta.x, 0));
		}
	}
	
	
	public override void OnDestroy()
	{
       NotificationService<GSFAsset>.RemoveListener("DisplayPreview", DisplayPreview);

        // This will destroy all child objects as well
        if (mPreviewRoot != null)
        {
            // Camera, light, avatar and the parented item all hang under this root, so one Destroy
            // removes the whole rig.
            GameObject.Destroy(mPreviewRoot);
        }
	}
	
	private void DisplayPreview(GSFAsset itemAsset)
	{
		if (itemAsset != null)
		{
			DownloadManager.LoadAsset(itemAsset, OnItemLoaded, typeof(GameObject));
		}
		else
		{
			// A null asset goes straight to OnItemLoaded, which clears the current item and then
			// logs an error because nothing replaces it.
			OnItemLoaded(null, null, null); // If null asset, then destroy existing one
		}
	}
	

	/// <summary>
	/// Destroys any previous item, wraps the new instance in an empty parent, and frames the camera
	/// on the item plus the avatar if one exists.
	/// </summary>
	private void OnItemLoaded(string path, object gameObj, object param)
	{
		// Clean up existing item
		if (mPreviewItem != null)
		{
			GameObject.Destroy(mPreviewItem);
			// Destroy takes effect later in the frame, so the field is cleared now to stop any
			// later code from using the dying object.
			mPreviewItem = null; // Unity will take a while to destroy
		}
		
		if (gameObj != null && gameObj is GameObject)
		{
			GameObject itemInstance = GameObject.Instantiate((GameObject)gameObj);
			itemInstance.name = "Preview Item";
			// Drag rotation acts on this wrapper, so the item turns about the wrapper's origin and
			// not its own pivot.
			mPreviewItem = new GameObject("Preview Item Wrapper");
			itemInstance.transform.parent = mPreviewItem.transform;
			
			// Starts with a 25 degree turn about the vertical axis instead of facing straight at
			// the camera.
			mPreviewItem.transform.Rotate(new Vector3(0, 25.0f, 0));
			mPreviewItem.transform.position = Vector3.zero;
			itemInstance.transform.position = Vector3.zero;
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			
			ProcessItemForDisplay(mPreviewItem, out min, out max);
			
			// Add in bounds for avatar
			if (mPreviewAvatar != null)
			{
				Vector3 avatarMin = Vector3.zero;
				Vector3 avatarMax = Vector3.zero;
				
				// The avatar stands 0.25 units left of the item's minimum x, level with its lowest
				// y, at its far z edge.
				mPreviewAvatar.transform.position = new Vector3(min.x - 0.25f, min.y, max.z); // Offset in y axis is ok, since feet are on the ground plane
				ProcessItemForDisplay(mPreviewAvatar, out avatarMin, out avatarMax);
				
				// Adjust the model bounds to contain the avatar
				min = new Vector3(Mathf.Min(min.x, avatarMin.x), Mathf.Min(min.y, avatarMin.y), Mathf.Min(min.z, avatarMin.z));
				max = new Vector3(Mathf.Max(max.x, avatarMax.x), Mathf.Max(max.y, avatarMax.y), Mathf.Max(max.z, avatarMax.z));
			}
			
			Bounds modelBounds = new Bounds();
			modelBounds.SetMinMax(min, max);
			
			Vector3 modelCenter = modelBounds.center;
			// The larger of the half-width and half-height decides the camera distance, so wide
			// and tall models both fit.
			float modelSide = Mathf.Max(modelBounds.extents.x, modelBounds.extents.y);
			
			// Add some padding around the item

			mPreviewCamera.transform.position = new Vector3(modelCenter.x, modelCenter.y + 0.3f, modelCenter.z + modelBounds.extents.z + (1.5f * modelSide));
			mPreviewCamera.transform.LookAt(modelCenter);
			// Renders once straight away so the texture shows the new framing on this frame.
			mPreviewCamera.GetComponent<Camera>().Render();
			
			// Parent item root
			mPreviewItem.transform.parent = mPreviewRoot.transform;
		}
		else
		{
			Debug.LogError("Preview item asset is null or invalid");
		}
	}
	
	private void CreateAvatar()
	{
		// Only the player's active avatar is copied; if it is not among the loaded avatars,
		// nothing is created.
		long activeAvatarId = ClientManager.Instance.player.activePlayerAvatar.oid.ToLong();
		
		// Find it in the avatar dictionary
		List<AvatarAssets> avatarList = AvatarManager.Instance.GetAllLoadedAvatars();
		
		foreach (AvatarAssets avatar in avatarList)
		{
			if (avatar.gsfPlayerAvatar.oid.ToLong() == activeAvatarId)
			{
				// Instantiate a new one here
				mPreviewAvatar = GameObject.Instantiate(avatar.avatarGameObj);
				mPreviewAvatar.name = "Preview Avatar";
				mPreviewAvatar.transform.position = Vector3.zero;
				
				// Parent avatar to preview root
				mPreviewAvatar.transform.parent = mPreviewRoot.transform;
				
				// Play idle animation
				var anim = mPreviewAvatar.GetComponentInChildren<Animation>();
				var animLists = mPreviewAvatar.GetComponent<CharacterAnimations>();
		
				// Plays the first idle only when the Animation component, the animation lists and
				// a non-null first entry all exist; otherwise the avatar stays in its default
				// pose.
				if (anim != null && animLists != null && animLists.idles != null && animLists.idles.Length > 0 && animLists.idles[0] != null)
				{
					anim.Play(animLists.idles[0].name, PlayMode.StopAll);
				}
				
				break;
			}
		}
	}
	
	public override void OnSerializeFrom(TreeNode node)
	{
		// Only works once OnInit has built the camera, so a BackgroundColour tag read earlier is
		// dropped.
		if (node.TagIs("BackgroundColour") && mPreviewCamera != null && mPreviewCamera.GetComponent<Camera>() != null)
		{
			mPreviewCamera.GetComponent<Camera>().backgroundColor = node.AsColor();
		}
		else if (node.TagIs("DisplayAvatar") && node.AsBool())
		{
			// Uses mPreviewRoot, so this tag must come after OnInit has built the rig.
			CreateAvatar();
		}
	}
}
