/*
 * Village theme type that adds no fields to GSFAssetContainer.
 */
using UnityEngine;


public class GSFVillageTheme : GSFAssetContainer
{

	public GSFVillageTheme ()
	{	
	}
}
