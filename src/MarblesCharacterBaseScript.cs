/*
 * Base class for character marbles. It stores the force of the last shot and pushes the character
 * back when it collides.
 */
using UnityEngine;

public abstract class MarblesCharacterBaseScript : MarblesScript
{
	[HideInInspector]
	public float finalInverseForce = 0.0f;

	protected MarblesCharacterBaseScript ()
	{
	}

	public void ApplyInverseForceForCollisionObject(Collision collision, float inverseForce)
	{
		MarblesGameSettingScript scriptSetting = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();


		if(scriptSetting != null)
		{
			Rigidbody rigi = this.gameObject.GetComponent<Rigidbody>();
			// Uses only the first contact's normal, scaled by inverseForce; the settings are
			// checked only for presence.
			rigi.AddForce(collision.contacts[0].normal
			              * inverseForce);
		}
	}
}
