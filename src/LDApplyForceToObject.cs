/*
 * StartScript moves the object three units along its local up axis; EndScript does nothing and
 * does not advance the chain.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/Apply force to object")]
public class LDApplyForceToObject : LDScript
{
	public Vector3 forceDirection = Vector3.up;
	public float forceMagnitude = 100.0f;	
	
	public override void StartScript()
	{				
		transform.Translate(0, 3, 0);
	}
	
    public override void EndScript()
    {
	}
}
