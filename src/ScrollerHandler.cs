using UnityEngine;

/// <summary>
/// Looks after the parts of the world shop's item scroller (the objects under it): turns them
/// all on while the item carousel is shown, off while it is not, and puts the scroller back at
/// its start when a new list of items comes in.
/// </summary>

public class ScrollerHandler : MonoBehaviour
{
	Vector3 mStartPosition;
	bool mStartKnown = false;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mStartKnown = true;
	}

	public void ActivateAll()
	{
		SetChildrenActive(true);
	}

	public void DeactivateAll()
	{
		SetChildrenActive(false);
	}

	/// <summary>
	/// Move the scroller back to where it started.
	/// </summary>

	public void Reset()
	{
		if (mStartKnown) transform.localPosition = mStartPosition;
	}

	void SetChildrenActive(bool active)
	{
		for (int i = 0; i < transform.childCount; ++i)
			transform.GetChild(i).gameObject.SetActiveRecursively(active);
	}
}
