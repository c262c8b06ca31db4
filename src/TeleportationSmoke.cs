using UnityEngine;

/// <summary>
/// The smoke puff shown where a player or NPC appears or vanishes. The effect is a child of the
/// scene's "_TeleportSmoke_Parent" object; a copy plays at the given position and is removed when
/// it ends, and a local teleport then announces "DoneTeleporting".
/// </summary>
public class TeleportationSmoke
{
	public delegate void SmokeLoadedCallback(bool success);

	/// <summary>
	/// How long one puff lasts, in seconds.
	/// </summary>
	public const float SMOKE_DURATION = 1.5f;

	public static readonly TeleportationSmoke Instance = new TeleportationSmoke();

	protected TeleportationSmoke()
	{
	}

	public void Display(Vector3 position)
	{
		Display(position, null, true, true);
	}

	public void Display(Vector3 position, SmokeLoadedCallback callback)
	{
		Display(position, callback, false, true);
	}

	public void DisplayOtherPlayer(Vector3 position)
	{
		Display(position, null, false, true);
	}

	/// <summary>
	/// Plays the puff at position. The callback hears whether the effect was found;
	/// notifyDone announces "DoneTeleporting" when the puff ends, and removeWhenDone destroys the
	/// copy then.
	/// </summary>
	public void Display(Vector3 position, SmokeLoadedCallback callback, bool notifyDone, bool removeWhenDone)
	{
		GameObject smoke = null;
		GameObject smokeParent = GameObject.Find(SceneFileName.parentTeleportSmoke);
		if (smokeParent != null && smokeParent.transform.childCount > 0)
		{
			GameObject template = smokeParent.transform.GetChild(0).gameObject;
			smoke = Object.Instantiate(template, position, Quaternion.identity);
			if (smoke != null)
			{
				smoke.SetActive(true);
			}
		}
		else
		{
			Debug.LogWarning("Teleportation smoke effect not found");
		}

		if (callback != null)
		{
			callback(smoke != null);
		}

		TimeLine timeLine = new TimeLine("TeleportationSmoke");
		timeLine.Add(SMOKE_DURATION, new TimeLineAction((TimeLineAction action) =>
		{
			if (removeWhenDone && smoke != null)
			{
				Object.Destroy(smoke);
			}
			if (notifyDone)
			{
				NotificationService<bool>.Notify("DoneTeleporting", false);
			}
		}));
		timeLine.Start();
	}
}
