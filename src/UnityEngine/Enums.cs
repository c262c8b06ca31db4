/*
 * Quality levels numbered 0 to 5, from Fastest through Fantastic.
 */
using UnityEngine;

namespace UnityEngine
{
	public enum AWQualityLevel
	{ 
		Fastest = 0, 
		Fast = 1, 
		Simple = 2, 
		Good = 3, 
		Beautiful = 4, 
		Fantastic = 5, 
	}
}
