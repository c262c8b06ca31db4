/*
 * Sets this object's texture to the image of its wheel slot, fetched 1.5 seconds after start and
 * after each UpdateWheelIcon notification; notifications within that delay push the fetch back, so
 * only one fetch runs.
 */
using UnityEngine;

public class WheelIconUpdater : MonoBehaviour
{
	public int slotNumber;
	private float mUpdateTime;

	private void Start()
	{
		NotificationService<bool>.AddListener("UpdateWheelIcon", UpdateIcon);
		UpdateIcon(true);
	}

	private void OnDestroy()
	{
		NotificationService<bool>.RemoveListener("UpdateWheelIcon", UpdateIcon);
	}

	private void Update()
	{
		if (mUpdateTime > 0 && Time.time > mUpdateTime)
		{
			mUpdateTime = 0;
			WheelGameManager.Instance.GetSlotImage(slotNumber, UpdateIconHandler);
		}
	}

	private void UpdateIcon(bool param)
	{
		mUpdateTime = Time.time + 1.5f;
	}

	private void UpdateIconHandler(Texture2D image)
	{
		gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", image);
	}
}
