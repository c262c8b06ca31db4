/*
 * Steps a CompareTrigger's stored value up or down. UpdateValue reads the trigger's currentValue,
 * adds or subtracts operandValue, and passes the result to CompareValue, which stores it as the
 * new value and may start the trigger's script.
 */
using UnityEngine;

/// <summary> 
///  LD Script CompareChanger 
///  </summary>
[AddComponentMenu ("Scripts/LD/Compare Changer")]
public class CompareChanger : MonoBehaviour
{
	private CompareTrigger ct;
	
	private int currentValue;

	public enum Action
	{
		Add,
		Subtract
	}
	
	public GameObject ldCompareTriggerGO;
	public Action action;

	public int operandValue = 1;
	public bool loop = true;
	
	
	// Use this for initialization
	void Start ()
	{
		// UpdateValue depends on this lookup, so Start must have run first.
		ct = ldCompareTriggerGO.GetComponent<CompareTrigger>();
	}
	
	/// <summary>
	/// Updates the value.
	/// </summary>
	public void UpdateValue ()
	{
		if (ct == null)
		{
			Debugger.LogForLD("Compare Trigger could not be found on gameobject: " + ldCompareTriggerGO.name);	
		}
		
		switch (action) {
			case Action.Add:

			// With a currentValue of 3 and an operandValue of 1, the trigger receives 4.
			currentValue = ct.currentValue + operandValue;
			break;
		
		case Action.Subtract:

			currentValue = ct.currentValue - operandValue;
			break;
		
		default:
			break;
		}
		
		ct.CompareValue(currentValue);
	}
}
