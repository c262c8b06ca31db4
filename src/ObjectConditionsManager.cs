using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Manager for the Object Conditional editor. This allows certain game objects in the quest
/// maker to check if the game is over a specific condition (free play/account mode, quest enabled)
/// and follow certain rules based off of that.
/// Example: a banner showing on the free play zone where it won't show on paid zones
/// </summary>
class ObjectConditionsManager
{
    /// <summary>
    /// Created eagerly; the public constructor still allows further separate instances.
    /// </summary>
    private static ObjectConditionsManager mInstance = new ObjectConditionsManager();
	
	public static ObjectConditionsManager Instance
	{
		get {return mInstance;}
	}
	
	// Stores the conditions as a name and string value 
	Dictionary<string, string> mConditions = new Dictionary<string, string>();

	public ObjectConditionsManager()
	{
	}
	
	// Stores a pair of a condition name and the condition state as a string
	// Example: ("AccountType", "Free") is stored for free play accounts
	// Example: ("Quest314", "enabled") is stored when quest 314 is enabled
	public void SetCondition(string condName, string value)
	{
		mConditions[condName] = value;
	}
	
	/// <summary>
	/// A known name only enables the check. AccountType with "Free" is taken from GameSettings,
	/// not from the stored value; any other condition matches when its stored value is the same.
	/// </summary>
	public bool Match(string condName, string value)
	{
		if(!mConditions.ContainsKey(condName))
			return false;
			
		switch(condName)
		{
			case "AccountType":
				if(value == "Free")
					return GameSettings.isFreePlayMode;
				break;
			default:
				return mConditions[condName] == value;
 		}
		return false;
	}
}
