using UnityEngine;

/// <summary>
/// Base of the arrows that point the player to a task's items. OnInit finds the pieces the arrows
/// drive: the indicator (the drawn arrow, whose starting tint and scale are kept), the camera it
/// floats in front of, the Looker that turns it and the timer that starts and ends it.
/// </summary>
public abstract class TaskItemIndicator : MonoBehaviour
{
	/// <summary>
	/// HIDE and SHOW switch the arrow; CLOSE, MIDDLE and FAR are the treasure arrow's distance
	/// bands.
	/// </summary>
	public enum Arrow_State
	{
		HIDE,
		SHOW,
		CLOSE,
		MIDDLE,
		FAR
	}

	public Arrow_State arrowState = Arrow_State.HIDE;

	/// <summary>
	/// Set to keep the arrow hidden whatever the distance.
	/// </summary>
	public bool hide = false;

	public GameObject indicator;
	public GameObject playerCamera;
	public GameObject lookFrom;
	protected Looker looker;
	protected TimerMessage timer;
	protected Color color = Color.white;
	protected Vector3 scale = Vector3.one;

	public abstract void ActivateDefault();
	public abstract void DeactivateDefault();

	public virtual void SetState(Arrow_State state)
	{
		arrowState = state;
	}

	protected void OnInit()
	{
		if (indicator == null)
		{
			Renderer arrowRenderer = GetComponentInChildren<Renderer>();
			indicator = arrowRenderer != null ? arrowRenderer.gameObject : gameObject;
		}
		Renderer indicatorRenderer = indicator.GetComponent<Renderer>();
		if (indicatorRenderer != null && indicatorRenderer.material != null)
		{
			color = indicatorRenderer.material.color;
		}
		scale = indicator.transform.localScale;

		if (playerCamera == null)
		{
			playerCamera = GameObject.Find("PlayerCamera(Clone)");
			if (playerCamera == null && Camera.main != null)
			{
				playerCamera = Camera.main.gameObject;
			}
		}

		looker = GetComponentInChildren<Looker>();
		if (looker == null)
		{
			looker = gameObject.AddComponent<Looker>();
		}

		timer = GetComponent<TimerMessage>();
		if (timer == null)
		{
			timer = gameObject.AddComponent<TimerMessage>();
		}
	}

	/// <summary>
	/// Stops the arrow: its timer is disabled and the indicator hidden.
	/// </summary>
	protected void OnDestroy()
	{
		if (timer != null)
		{
			timer.Disable();
		}
		if (indicator != null)
		{
			indicator.SetActive(false);
		}
	}
}
