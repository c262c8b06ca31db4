using UnityEngine;

/// <summary>
/// Last step of the intro queue: takes the new player to their home yard.
/// </summary>
public class TravelHomeAfterIntro : QueueableObject
{
	public TravelHomeAfterIntro()
	{
	}

	public override void Begin()
	{
		ZoneManager.Instance.fromIntro = true;
		ZoneManager.Instance.TravelToHomeYard(true, null);
		End();
	}
}
