/*
 * Holds, as a scene component, the animation clip names a character uses: lists of names for each
 * jump phase and for idles, and single names for running, walking and 180-degree turns; it has no
 * behaviour of its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//A collection of all the available animations for a character
[AddComponentMenu("Scripts/Player/Character Animation Set")]
public class CharacterAnimationSet:MonoBehaviour
{
	public string name = "default";
	
	/// <summary>
	/// Each jump phase has a list, so a phase can have several clip names or none.
	/// </summary>
	public List<string> JumpAnimNames = new List<string>();
	public List<string> JumpRisingNames = new List<string>();
	public List<string> JumpApexNames = new List<string>();
	public List<string> JumpFallingNames = new List<string>();
	public List<string> JumpLandingNames = new List<string>();
	
	public List<string> IdleNames = new List<string>();
	public List<string> SecondaryIdleNames = new List<string>();
	
	public String RunName = "run";
	public String WalkName = "walk";
	
	public String Turn180LeftName = "Turn180Left";
	public String Turn180RightName = "Turn180Right";
	
	void Start() {
	}
}
