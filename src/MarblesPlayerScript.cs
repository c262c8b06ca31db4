using UnityEngine;

/// <summary>
/// The local player's shooter marble; after a shot it pushes itself back off the marbles it hits
/// with the force of that shot.
/// </summary>
public class MarblesPlayerScript : MarblesCharacterBaseScript
{
	public MarblesPlayerScript()
	{
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (MarblesSingleton<MarbleManager>.Instance.IsNormalMarble(collision.gameObject))
		{
			this.ApplyInverseForceForCollisionObject(collision, this.finalInverseForce);
		}
	}
}
