/*
 * Spawns a projectile from prefab, or from a random entry of prefabs, at spawnPoint with a set
 * velocity, and destroys each one after secondsToLive seconds. Each Fire coroutine shoots once and
 * waits a random whole-second cooldown. With keepShooting on, it then starts the next Fire, giving
 * a repeating chain. Live projectiles are kept in mSpawns so autoCleanup can destroy them when the
 * gun is destroyed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
[AddComponentMenu("Scripts/LD/LD Gun")]
public class LDGun : LDScript
{
    public GameObject prefab;

    public int ranLow = 1;
    public int ranHigh = 20;

    public GameObject[] prefabs;
    public Transform spawnPoint;
    public float secondsToLive = 3.0f;

    public Vector3 velocity;
    public float coolDown =2f;

    public bool keepShooting = false;

    public bool useLocalRotation = false;

    public bool noGravity = false;
    public bool autoCleanup = false;

    private List<GameObject> mSpawns = new List<GameObject>();
    private int random;

    public bool useRandomizedObjects = false;
    public bool useCollider = false;

    public override void StartScript()
    {
        StartCoroutine(Fire());
    }

    public override void EndScript()
    {
        goToNextScript();
    }

    void OnDestroy()
    {
        if (autoCleanup)
        {
            foreach (GameObject kid in mSpawns)
            {
                UnityEngine.Object.Destroy(kid);
            }
        }
    }

    IEnumerator Fire()
    {  
        Quaternion rotation = Quaternion.identity;

        if(useRandomizedObjects)
        {
            // Integer Range excludes the upper bound, so for a non-empty array the index is always
            // valid.
            random = UnityEngine.Random.Range(0,prefabs.Length);
            prefab = prefabs[random];
        }
        GameObject spawn = UnityEngine.Object.Instantiate(prefab, spawnPoint.position, rotation);

        // The prefab needs a Rigidbody and a Collider. With useLocalRotation set, velocity is read
        // in this object's local axes.
        if (useLocalRotation)
        {
            spawn.GetComponent<Rigidbody>().velocity = transform.TransformDirection(velocity);
        }
        else
        {
            spawn.GetComponent<Rigidbody>().velocity = velocity;
        }

        if(noGravity)
        {
            spawn.GetComponent<Rigidbody>().useGravity = false;
        }
        else
        {
            spawn.GetComponent<Rigidbody>().useGravity = true;
        }

        if (useCollider)
        {
            spawn.GetComponent<Collider>().isTrigger = false;
        }
        else
        {
            // Without useCollider, the projectile is a trigger and passes through other colliders.
            spawn.GetComponent<Collider>().isTrigger = true;
        }

        mSpawns.Add(spawn);

        StartCoroutine(KillSpawn(spawn));

        // Overwrites coolDown. Integer Range excludes ranHigh, so 1 and 20 give 1 to 19 seconds.
        coolDown = UnityEngine.Random.Range(ranLow,ranHigh);
        yield return new WaitForSeconds(coolDown);

        if (keepShooting)
        {
            StartCoroutine(Fire());
        }
    }

    IEnumerator KillSpawn(GameObject spawn)
    {
        yield return new WaitForSeconds(secondsToLive);

        mSpawns.Remove(spawn);
        UnityEngine.Object.Destroy(spawn);
    }
}
