using UnityEngine;

/// <summary>
/// Script for comparing integers
/// </summary>
[AddComponentMenu("Scripts/LD/Compare Trigger")]
public class CompareTrigger : MonoBehaviour
{
    /// <summary>
    /// Initial value of the trigger
    /// </summary>
    public int initialValue;
		
	/// <summary>
	/// Equals, less, greater, lessorequalto, greaterorequalto.
	/// </summary>
	public enum Logic
	{
		Equals,
		LessThan,
		GreaterThan,
		LessThanOrEqualTo,
		GreaterThanOrEqualTo
	}
	
	public LDSimpleTrigger ldst;
	public int currentValue;
	public Logic logic;
	public int compareToValue = 1;
			
	/// <summary>
	/// Compares the value.
	/// </summary>
	/// <param name="value">Value.</param>
	public void CompareValue(int value)
	{
		// Runs the simple trigger when compareToValue stands in the chosen relation to value. The
		// stored comparison puts compareToValue on the left.
		bool startScript = false;
		// The value is stored before the comparison, so chained CompareChanger calls build on the
		// newest value.
		currentValue = value;
		switch(logic)
		{
		
		case Logic.Equals:
			if(compareToValue.Equals(value))
			{
				startScript = true;
			}
			break;
			case Logic.GreaterThan:
				if(compareToValue>value)
				{
				startScript = true;
			}
			break;
			case Logic.GreaterThanOrEqualTo:
				if(compareToValue>=value)
				{
				startScript = true;
			}
			break;
			case Logic.LessThan:
				if(compareToValue<value)
				{
				startScript = true;
			}
			break;
			case Logic.LessThanOrEqualTo:
				if(compareToValue<=value)
				{
				startScript = true;
			}
				break;
			default:
				Debugger.LogForLD("No valid value for Logic was found for LDCompare trigger");
				break;
		}
		
		if(startScript)
		{
			ldst.StartScript();
		}
	}
}
