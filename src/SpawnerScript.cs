/*
 * Drops falling objects from this object's position while the player is in Ready. Every
 * objectDropRate seconds it rolls a random number and either turns the scene's collected asset
 * into a new egg or copies the decoy found under the mini-game root. The spawn x is random within
 * spawnBoundary, narrowed on both sides by the wind adjustment. While paused, the next drop keeps
 * being pushed forward, so nothing drops the moment play resumes.
 */
using UnityEngine;

public class SpawnerScript : MonoBehaviour
{
    /// <summary>
    /// PlaneCollider also waits this long before looking up the player.
    /// </summary>
    public const float cMaxSceneLoadingTime = 8f; // Max seconds that unity would need to load the game scene

    public float spawnBoundary = 1.6f;
    private Transform decoyPrefab;
    private float nextEggTime;
    private bool loaded;

    /// <summary>
    /// check every frame and spawn objects accordingly
    /// </summary>
    private void Update()
    {
        if (MiniGameManager.Instance.IsPaused)
        {
            nextEggTime = Time.time + EggDropGameDifficultySettings.Instance.objectDropRate;
            return;
        }

        // Looked up every frame; a null result means the player has not been created yet.
        PlayerScript playerScript = MiniGameManager.Instance.FindMiniGameObject().GetComponentInChildren<PlayerScript>();
        if (null == playerScript)
        {
            return; // early return loading or not create in 8s
        }

        if (playerScript.State == PlayerScript.GameState.Ready)
        {
            // The decoy lookup runs only on the first Ready frame. If it fails, later decoy rolls
            // spawn nothing.
            if (false == loaded) // cache the decoy
            {
                loaded = true;
                EggScript decoy = WindScript.Instance.miniGameRoot.GetComponentInChildren<EggScript>();

                if (null == decoy)
                {
                    Debug.LogError("EggDrop->SpawnerScript: Decoy is not found. Fix this on CMS.");
                }
                else
                {
                    decoyPrefab = decoy.gameObject.transform;
                    decoyPrefab.gameObject.name = "Decoy";
                }
            }
            if (nextEggTime < Time.time)
            {
                // For example, with decoyDropRatio 0.3, a roll of 0.3 or more spawns an egg and a
                // lower roll spawns a decoy, about a 70/30 split.
                if (Random.Range(0f, 1f) >= EggDropGameDifficultySettings.Instance.decoyDropRatio)
                {
                    SpawnEgg();
                }
                else
                {
                    SpawnDecoy();
                }

                nextEggTime = Time.time + EggDropGameDifficultySettings.Instance.objectDropRate;
            }
        }
    }

    /// <summary>
    /// Spawn the eggs with random positions on X (flying direction)
    /// </summary>
    private void SpawnEgg()
    {
        // Takes the scene object with the collected asset's name itself, not a copy. Renaming it
        // afterwards means the next Find needs another object with that name, or it logs an error
        // and skips the egg.
        GameObject egg = GameObject.Find(MiniGameManager.Instance.collectedAssetName);
        if (null == egg)
        {
            Debug.LogError("EggDrop->SpawnerScript: 'egg' not found: " + MiniGameManager.Instance.collectedAssetName);
            return;
        }
        egg.AddComponent<EggScript>();
        egg.AddComponent<Rigidbody>().useGravity = false;

        egg.name = "Egg(Clone)";

        float windAdjustment = WindScript.Instance.GetSpawnPosAdjusment();
        // For example, spawnBoundary 1.6 and an adjustment of 0.4 give x in [-1.2, 1.2].
        float spawnX = Random.Range(-spawnBoundary + windAdjustment, spawnBoundary - windAdjustment);

        egg.transform.position = this.transform.position + new Vector3(spawnX, 0, 0);
    }

    private void SpawnDecoy()
    {
        if (null == decoyPrefab)
        {
            return;
        }

        float windAdjustment = WindScript.Instance.GetSpawnPosAdjusment();
        float spawnX = Random.Range(-spawnBoundary + windAdjustment, spawnBoundary - windAdjustment);

        Vector3 spawnPosition = this.transform.position + new Vector3(spawnX, 0, 0);

        // Copies get Unity's "(Clone)" suffix, which EndingAnimation matches to destroy them,
        // while the cached original named Decoy is left in place.
        Instantiate(decoyPrefab.gameObject, spawnPosition, Quaternion.identity);
    }
}
