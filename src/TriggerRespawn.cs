using UnityEngine;

/// <summary>
/// A fall-off volume (made by RespawnPlayer.AddFallOffPlatform): the player entering it is put
/// back at a respawn point.
/// </summary>
public class TriggerRespawn : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (PlayerController.Instance != null && other.gameObject == PlayerController.Instance.gameObject)
		{
			RespawnPlayer.Instance.Respawn(other.gameObject);
		}
	}
}
