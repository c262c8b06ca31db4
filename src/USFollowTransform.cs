/*
 * Keeps the owning widget pinned above a world-space Transform by projecting the target position
 * plus offset through the active camera and placing the widget so its bottom centre sits on that
 * point. Setting target places it at once; OnUpdate repositions it each frame and records the
 * camera distance, which IsWithinRange compares with the camera's per-layer cull distance.
 * SetVisibility changes visibility only when the target moves behind or in front of the camera
 * while in range.
 */
using UnityEngine;

public class USFollowTransform : UIScript
{
	public Vector3 offset = Vector3.up;

	public Vector3 ScreenOffset = Vector3.zero;

	private Transform mTarget;

	private float mCamDistance;

	public Vector3 screenPosition;

	private bool visible;

	private int NPCSyncPlayerLayer;

	public Transform target
	{
		get
		{
			return mTarget;
		}
		set
		{
			mTarget = value;
			if (mTarget != null && CameraManager.Instance.activeCamera != null)
			{
				screenPosition = CameraManager.Instance.activeCamera.WorldToScreenPoint(mTarget.position + offset);
				// WorldToScreenPoint measures y up from the bottom, while UI rects are laid out
				// from the top, so y is flipped.
				screenPosition.y = Screen.height - screenPosition.y;
				// Dividing by resolutionScale converts to UI units, then the rect is shifted left
				// by half its width and up by its full height so its bottom centre lands on the
				// point; unlike OnUpdate this uses relativeRect and ignores ScreenOffset.
				owner.region.SetRect(screenPosition.x / UIManager.Instance.resolutionScale - owner.relativeRect.width / 2f, screenPosition.y / UIManager.Instance.resolutionScale - owner.relativeRect.height, owner.relativeRect.width, owner.relativeRect.height);
				OnTargetSet();
			}
		}
	}

	public float camDistance
	{
		get
		{
			return mCamDistance;
		}
	}

	public override void OnInit()
	{
		NPCSyncPlayerLayer = LayerMask.NameToLayer("NPCSyncPlayer");
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		// Without a target or camera the widget is hidden and positioning is skipped.
		if (mTarget == null || CameraManager.Instance.activeCamera == null)
		{
			visible = false;
			owner.visible = false;
			return;
		}
		mCamDistance = Vector3.Distance(mTarget.position, CameraManager.Instance.activeCamera.transform.position);
		SetVisibility();
		if (visible)
		{
			screenPosition = CameraManager.Instance.activeCamera.WorldToScreenPoint(mTarget.position + offset);
			screenPosition.y = Screen.height - screenPosition.y;
			screenPosition += ScreenOffset;
			owner.region.SetRect(screenPosition.x / UIManager.Instance.resolutionScale - owner.region.calculatedWidth / 2f, screenPosition.y / UIManager.Instance.resolutionScale - owner.region.calculatedHeight, owner.region.calculatedWidth, owner.region.calculatedHeight);
		}
	}

	private void OnTargetSet()
	{
		if (!(mTarget == null) && !(CameraManager.Instance.activeCamera == null))
		{
			mCamDistance = Vector3.Distance(mTarget.position, CameraManager.Instance.activeCamera.transform.position);
		}
	}

	private void SetVisibility()
	{
		Camera activeCamera = CameraManager.Instance.activeCamera;
		if (!(activeCamera == null))
		{
			bool inRange = IsWithinRange();
			// State flips only on a change: hide when shown and the target is behind the camera
			// (viewport z < 0), show when hidden and it is in front; out of range the current
			// state is kept.
			if ((visible && activeCamera.WorldToViewportPoint(mTarget.position).z < 0f && inRange) || (!visible && activeCamera.WorldToViewportPoint(mTarget.position).z >= 0f && inRange))
			{
				visible = !visible;
				owner.visible = visible;
			}
		}
	}

	private bool IsWithinRange()
	{
		if (mTarget == null || CameraManager.Instance.activeCamera == null)
		{
			return false;
		}
		// Only targets on the NPCSyncPlayer layer are range-checked; every other layer counts as
		// in range.
		if (mTarget.gameObject.layer == NPCSyncPlayerLayer)
		{
			Camera component = CameraManager.Instance.activeCamera.GetComponent<Camera>();
			// A layerCullDistances entry of 0 means the layer uses the camera's far clip plane, so
			// no extra limit applies.
			float cullDistance = component.layerCullDistances[NPCSyncPlayerLayer];
			if (cullDistance != 0f && mCamDistance > cullDistance)
			{
				return false;
			}
		}
		return true;
	}
}
