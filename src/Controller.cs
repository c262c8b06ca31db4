using UnityEngine;

/// <summary>
/// Base for player controllers; input handlers pass jump and camera-rotate events up to it through
/// OnInputEvent.
/// </summary>
public abstract class Controller : MonoBehaviour
{
	public virtual Vector3 position { get; set; }

	public enum InputEventType {Jump=0, RotateCamera=1}
	// return true to indicate the event was successfully handled
	public abstract bool OnInputEvent(bool startEvent, InputEventType eventType, KeyCode key);
}
