/*
 * Walks through the game's zones. Init keeps the object across scene loads, collects the zones to
 * visit and starts the first trip. Each loading screen event schedules the next trip ten seconds
 * later, and trips alternate between the home yard and the next collected zone. After eleven trips
 * it starts recorder playback, clears isTravelling and destroys itself, which removes its
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class QATravelZones : MonoBehaviour
{
	private const float TIME_DELAY_BETWEEN_ZONE_CHANGES = 10f;

	private const int MAX_ZONE_CHANGES = 11;

	public bool isTravelling;

	private int mCurrentZone;

	private int mChangeCount;

	private List<GSFZone> mZones = new List<GSFZone>();

	private FPSLog mFPSLog;

	private static QATravelZones mInstance;

	/// <summary>
	/// Created on first access on a new GameObject. After the component is destroyed, Unity's null
	/// check makes the next access create another one.
	/// </summary>
	public static QATravelZones Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameObject("QATravelZones").AddComponent<QATravelZones>();
			}
			return mInstance;
		}
	}

	public void Init()
	{
		Object.DontDestroyOnLoad(this);
		isTravelling = true;
		FilterZones();
		NotificationService<BaseLoadScript>.AddListener("LoadingScreenEvent", TravelToNewZone);
		StartTravel();
	}

	public void FilterZones()
	{
		foreach (GSFZone zone in ZoneManager.Instance.zones)
		{
			// Contains is case-sensitive, so only names with these exact substrings are left out.
			if (!zone.name.Contains("Builder") && !zone.name.Contains("Intro"))
			{
				mZones.Add(zone);
			}
		}
	}

	/// <summary>
	/// Advances with wraparound: with 3 zones the index goes 0→1→2→0. Because it starts at 0, the
	/// first zone visited is mZones[1].
	/// </summary>
	public void UpdateCurrentZone()
	{
		mCurrentZone = ((++mCurrentZone <= mZones.Count - 1) ? mCurrentZone : 0);
	}

	public void StartTravel()
	{
		GameObject gameObject = GameObject.Find("_Config");
		if (gameObject != null)
		{
			mFPSLog = gameObject.GetComponent<FPSLog>();
			if (mFPSLog == null)
			{
				mFPSLog = gameObject.AddComponent<FPSLog>();
			}
		}
		// With no current zone, the name is "Yard" once the builder maze is initialized and "Home"
		// otherwise. With a current zone, it is that zone's name with spaces removed.
		string text = (ZoneManager.Instance.currentZone == null) ? ((!BuilderOptions.Instance.MazeIsInitialized()) ? "Home" : "Yard") : ZoneManager.Instance.currentZone.zone.name.Replace(" ", string.Empty);
		if (text == "Yard")
		{
			UpdateCurrentZone();
			ZoneManager.Instance.TravelToZone(mZones[mCurrentZone].oid);
		}
		else if (text != "Yard")
		{
			ZoneManager.Instance.TravelToHomeYard(true);
		}
		// Counts every trip, including trips back to the home yard.
		mChangeCount++;
	}

	public void TravelToNewZone(BaseLoadScript script)
	{
		// These literals match the two constants above. The method name string passed to Invoke
		// must match StartTravel.
		if (11 > mChangeCount)
		{
			Invoke("StartTravel", 10f);
			return;
		}
		QARecorderTool.Instance.PlayBackSpringZoneMemoryMovement();
		isTravelling = false;
		Object.Destroy(this);
	}

	private void OnDestroy()
	{
		NotificationService<BaseLoadScript>.RemoveListener("LoadingScreenEvent", TravelToNewZone);
	}
}
