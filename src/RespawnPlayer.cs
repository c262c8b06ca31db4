/*
 * Keeps a single shared list of respawn GameObjects and, on Respawn, moves a player to a random
 * one. When the list is empty it falls back to the spawn location manager, or to the origin.
 * AddFallOffPlatform builds trigger boxes carrying TriggerRespawn and registers callbacks, which
 * Respawn runs after placing the player.
 */
using UnityEngine;
using System.Collections;

public class RespawnPlayer
{
    public static RespawnPlayer Instance = new RespawnPlayer();

    public delegate void RespawnCallback();

    private struct RespawnPoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public RespawnPoint(Vector3 inPos, Quaternion inRot) { position = inPos; rotation = inRot; }
    }

    private ArrayList mRespawnPoints;

    public RespawnCallback OnRespawnCallback { get; set; }

    public RespawnPlayer()
    {
        mRespawnPoints = new ArrayList();
    }

    public void AddRespawnPoint(GameObject respawn, Vector3 pos)
    {
        mRespawnPoints.Add(respawn);
        respawn.transform.position = pos;
        // The point is made kinematic so physics cannot move it away from the position just set;
        // the object needs a Rigidbody, or this line fails.
        respawn.GetComponent<Rigidbody>().isKinematic = true;
    }

    private RespawnPoint GetRandomRespawnPosition()
    {
        if (mRespawnPoints.Count == 0)
        {
            //try to find LoginSpawnLocation
            if (SpawnLocationManager.Instance != null)
            {
                Debug.LogWarning("using above start spawn location.");

                // using spawn location manager to find the start spawn location
                Vector3 p = SpawnLocationManager.Instance.PreparedSpawnLocation();
                Quaternion r = SpawnLocationManager.Instance.PreparedSpawnRotation();
                Debug.Log(p.ToString() + " " + r.ToString());

                // leave the player over above start spawn location, otherwise when exit door landing, the
                // player may be fall to Y = -500
                p.y += 1;

                return new RespawnPoint(p, r);
            }
            // With no spawn location manager either, the player is put at the world origin with no
            // rotation.
            return new RespawnPoint(Vector3.zero, Quaternion.identity);
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so with three points i is 0, 1 or
            // 2, and every point can be chosen.
            int i = Random.Range(0, mRespawnPoints.Count);
            // The player is placed 0.3 units above the point and takes the point's rotation.
            return new RespawnPoint(((GameObject)mRespawnPoints[i]).transform.position + new Vector3(0, 0.3f, 0), ((GameObject)mRespawnPoints[i]).transform.rotation);
        }
    }

    public void Respawn(GameObject player)
    {
        RespawnPoint p = GetRandomRespawnPosition();
        player.transform.position = p.position;
        player.transform.rotation = p.rotation;

        if (OnRespawnCallback != null)
            OnRespawnCallback();
    }


	public void AddFallOffPlatform(Vector3 pos, Vector3 dim, string name, RespawnCallback callback)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<BoxCollider>();
		g.AddComponent<TriggerRespawn>();
		g.transform.position = pos;
		g.isStatic = true;
		g.GetComponent<Collider>().isTrigger = true;
		g.layer = LayerMask.NameToLayer("Ignore Raycast");
        ((BoxCollider)g.GetComponent<Collider>()).size = dim;

        // Callbacks accumulate: each call adds another delegate, so one Respawn runs all of them,
        // and the same callback passed twice runs twice.
        if (callback != null)
            OnRespawnCallback += callback;
	}
}
