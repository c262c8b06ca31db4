/*
 * A clickable zone marker on the world-map rotator. On enable it copies the zone's OID, lock state
 * and name from ZoneManager, looked up by ordinal. Unity mouse messages drive it: a drag spins
 * WorldMapRotate, and a release either snaps the rotator after a drag or, on a plain click,
 * rotates to this zone and may enable the travel button. MouseUp and MouseDrag let other code,
 * such as USWorldMap's arrows, trigger the same handlers.
 */
using UnityEngine;

public class ZoneThumbnail : MonoBehaviour
{
	/// <summary>
	/// The key into ZoneDictionary, and the zone index passed to RotateToZone.
	/// </summary>
	public int ordinal;

	public bool isLocked = true;

	public string zoneName = string.Empty;

	public GSFOID OID;

	private Vector3 mMousePrevPos;

	private bool mIsMoved;

	private void OnEnable()
	{
		if (ZoneManager.Instance == null)
		{
			return;
		}

		GSFZone zone;

		// Without a matching zone, the values set in the inspector remain, including isLocked
		// defaulting to true.
		if (ZoneManager.Instance.ZoneDictionary.TryGetValue(ordinal, out zone))
		{
			OID = zone.oid;
			isLocked = zone.isLocked;
			name = zone.name;
			zoneName = zone.name;
		}

		if (ordinal == 0)
		{
			foreach (ParticleRenderer ps in gameObject.GetComponentsInChildren<ParticleRenderer>())
			{
				ps.enabled = true;
			}
		}
	}

	private void OnMouseDown()
	{
		mMousePrevPos = Input.mousePosition;
		mIsMoved = false;
	}

	public void MouseUp()
	{
		OnMouseUp();	
	}

	private void OnMouseUp()
	{
		if (mIsMoved)
		{
			if (WorldMapRotate.Instance == null)
			{
				Debugger.LogError("ClothesRotator instance is missing.");
				return;
			}

			WorldMapRotate.Instance.RotateEnd();
			mIsMoved = false;
		}
		else
		{
			WorldMapRotate.Instance.RotateToZone(ordinal);
			
			// Locked zones still rotate into view but never enable travel.
			if (isLocked)
			{
				return;
			}
			
			if (USTravelButton.Instance == null)
			{
				Debugger.LogError("Travel button is missing.");
				return;
			}
			
			// The button is enabled only for a zone other than the current one; this method never
			// disables it.
			if (ZoneManager.Instance.currentZone == null || ZoneManager.Instance.currentZone.oid.ToLong() != OID.ToLong())
			{
				USTravelButton.Instance.SetEnable(true);
			}
		}
	}

	public void MouseDrag()
	{
		OnMouseDrag();
	}

	private void OnMouseDrag()
	{
		float xMovement = Input.mousePosition.x - mMousePrevPos.x;
		float yMovement = Input.mousePosition.y - mMousePrevPos.y;

		// Any pixel change counts as movement, so even slight jitter turns the release into a snap
		// instead of a selection; the spin amount comes from the Mouse X axis.
		if (xMovement != 0 || yMovement != 0)
		{
			mIsMoved = true;
			mMousePrevPos = Input.mousePosition;

			if (WorldMapRotate.Instance == null)
			{
				Debugger.LogError("ClothesRotator instance is missing.");
				return;
			}

			WorldMapRotate.Instance.RotateBegin(Input.GetAxis("Mouse X"));
		}
	}
}
