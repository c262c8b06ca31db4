using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A level-design trigger with stages (a mirror turned, a button pushed): each firing runs the
/// script list of the current stage (stageScripts, one entry per stage) and moves on to the next
/// stage, wrapping to the first. In a multiplayer quest the stage is shared: triggers register by
/// the hash of their object path (GetButtonID), the key their synchronized object carries, and a
/// synced stage change sets stage.
/// </summary>
public class LDMultiStageTrigger : LDScript
{
	public enum EventType
	{
		OnClick,
		OnExternalTrigger,
		OnTrigEnter
	}

	public static Dictionary<int, LDMultiStageTrigger> AllLDMSTs = new Dictionary<int, LDMultiStageTrigger>();

	public EventType eventType = EventType.OnClick;

	/// <summary>
	/// Notification name that fires the trigger (made unique per owner by appending its id).
	/// </summary>
	public string triggerEvent = string.Empty;

	/// <summary>
	/// The script (as TriggerScript names it) run at each stage.
	/// </summary>
	public List<string> stageScripts = new List<string>();

	public int stage = 0;

	public bool triggerActive = true;
	public bool forcedTrigger = false;
	public bool useDistance;
	public float triggerDistance;

	public override void StartScript()
	{
		if (eventType == EventType.OnExternalTrigger)
		{
			TriggerStage();
		}
		else
		{
			triggerActive = true;
		}
	}

	public override void EndScript()
	{
	}

	private void Start()
	{
		if (!string.IsNullOrEmpty(triggerEvent))
		{
			NotificationService<bool>.AddListener(triggerEvent, OnTriggerEvent);
		}
		AllLDMSTs[GetObjectPath().GetHashCode()] = this;
	}

	private void OnDestroy()
	{
		if (!string.IsNullOrEmpty(triggerEvent))
		{
			NotificationService<bool>.RemoveListener(triggerEvent, OnTriggerEvent);
		}
		int key = GetObjectPath().GetHashCode();
		LDMultiStageTrigger registered;
		if (AllLDMSTs.TryGetValue(key, out registered) && registered == this)
		{
			AllLDMSTs.Remove(key);
		}
	}

	/// <summary>
	/// The id of this trigger's synchronized object in a multiplayer quest.
	/// </summary>
	public string GetButtonID()
	{
		return GetObjectPath().GetHashCode().ToString();
	}

	/// <summary>
	/// Fires the trigger from code, as if clicked.
	/// </summary>
	public void ForceStartScript(bool isUseDistance)
	{
		if (!isUseDistance)
		{
			useDistance = false;
		}
		forcedTrigger = true;
		TriggerStage();
	}

	private void OnTriggerEvent(bool param)
	{
		if (this != null && triggerActive)
		{
			forcedTrigger = true;
			TriggerStage();
		}
	}

	private void OnMouseDown()
	{
		if (eventType != EventType.OnClick || MouseOverPortraitFrame.isMouseOver)
		{
			return;
		}
		if (!forcedTrigger && UIManager.Instance != null && UIManager.Instance.widgetUnderMouse != null)
		{
			return;
		}
		TriggerStage();
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (eventType == EventType.OnTrigEnter && PlayerController.Instance != null && collider.gameObject == PlayerController.Instance.gameObject)
		{
			TriggerStage();
		}
	}

	/// <summary>
	/// Runs the current stage's script and advances the stage.
	/// </summary>
	private void TriggerStage()
	{
		if (!triggerActive || stageScripts.Count == 0)
		{
			return;
		}
		if (!forcedTrigger && useDistance && !IsCursorDistanceValid(triggerDistance))
		{
			return;
		}
		if (stage < 0 || stage >= stageScripts.Count)
		{
			stage = 0;
		}
		string script = stageScripts[stage];
		stage = (stage + 1) % stageScripts.Count;
		TriggerScript(script);
	}
}
