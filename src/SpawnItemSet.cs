using UnityEngine;
using System.Collections.Generic;
using System;

// SpawnItemSet stores all "spawnpoints" for a collectible item (Coins, seals, items, etc)
// and decide what next spawn point should be used to spawn the item when it is collected
public class SpawnItemSet
{
    public class CallbackArgs
    {
        public SpLoadedCallback callback;
        public object callbackParam;
    }
    public delegate void SpLoadedCallback(SpawnItemSet set, object param);
    public delegate void SpsLoadedCallback(List<SpawnItemSet> sets, object param);

    public bool Loaded { get; set; }
    public string Name { get; private set; }
    public GSFAsset AssetBundle { get; private set; }
    public SpawnPoint[] Sps { get; set; }
    public int spawnAmount = -1;  // If spawnAmount > 0, then we will only spawn "spawnAmount" of times
    public int minSpawnAmount;
    public bool allowRespawn = true;
    public bool synced;
    public Queue<float> spawnSequence;
    public MicrogameType microgameType;
    public MicrogameConfiguration microgameConfig;
    private int mRandomPickerCount;
    private System.Random mRandomSpawner = null;
    private List<CallbackArgs> mCallbackList = new List<CallbackArgs>();
    private GSFOID mItemId;
    private GSFOID mInstanceId;
    private List<long> mDisabled = new List<long>();
    private SimulateRandomSpawnIndexPicker SimulateIndexPicker = null;

    public SpawnItemSet(GSFAsset assetBundle, string pName, int randomPickerCount)
    {
        Loaded = false;
        AssetBundle = assetBundle;
        Name = pName;
        mRandomPickerCount = randomPickerCount;
        if (mRandomPickerCount > 0)
        {
            SimulateIndexPicker = new SimulateRandomSpawnIndexPicker();
        }
    }

    // Total number of spawnpoints that are occupied
    public int numOccupied
    {
        // This throws if read before the spawn points are loaded, because Sps is still null.
        get
        {
            int n = 0;
            foreach (SpawnPoint sp in Sps)
            {
                if (sp.IsOccupied())
                {
                    n++;
                }
            }
            return n;
        }
    }

    // To prevent loading spawnpoints more than once and make sure 
    // callback is called when spawnpoints are loaded.
    public void Load(SpLoadedCallback onLoaded, System.Object param1, System.Object param2)
    {
        if (Loaded)
        {
            onLoaded.Invoke(this, param1);
            return;
        }
        // The callback is queued before the load check, so it is invoked even when this caller
        // does not start the download.
        CallbackArgs cbArgs = new CallbackArgs();
        cbArgs.callback = onLoaded;
        cbArgs.callbackParam = param1;
        mCallbackList.Add(cbArgs);
        mItemId = param1 as GSFOID;
        mInstanceId = param2 as GSFOID;
        // Seeding from the instance id makes every client that loads the same instance pick the
        // same sequence of spawn points.
        if (mInstanceId != null)
        {
            // We need the random spawnpoint picker to be consistent when we use instance id to control
            // it.  If we use the same instance id and same random picker count, the following generated random picker
            // should give us the same result
            mRandomSpawner = new System.Random((int)mInstanceId.ObjectNumber);
        }
        else
        {
            mRandomSpawner = new System.Random();
        }
        // Only the first caller starts the download. Later callers are just queued and are all
        // invoked together in ProcessTransform.
        if (mCallbackList.Count <= 1 && AssetBundle != null) // Just to prevent dup load
        {
            DownloadManager.LoadAsset(AssetBundle, OnLoaded, typeof(GameObject), null, false);
        }
    }

    //Sequence of spawns
    public void ConstructSpawnSequence(string data, float timeInMs)
    {
        string[] timeDelim = data.Split(',');
        // Each comma-separated entry gets an equal slice of the total time, in seconds. For
        // example, "0.5,1" over 4000 ms gives two 2-second slices.
        float duration = timeInMs / (timeDelim.Length * 1000); 
        spawnSequence = new Queue<float>();

        for (int itrTime = 0; itrTime < timeDelim.Length; itrTime++)
        {
            // Each entry is the step between spawn times within its slice. Zero or a negative step
            // never ends the inner loop, and an entry that is not a number throws here.
            float spawnFrequency = (float)System.Convert.ToDouble(timeDelim[itrTime]);
            float startTime = duration * itrTime;
            float endTime = duration * (itrTime + 1);
            // Both ends are inclusive, so a slice's end time can be queued again as the next
            // slice's start time. For example, a 2-second slice with step 0.5 queues 0, 0.5, 1,
            // 1.5 and 2.
            for (float time = startTime; time <= endTime; time += spawnFrequency)
            {
                spawnSequence.Enqueue(time);
            }
        }
    }

    // Go to the next SpawnPoint according to the spawnpoint control parameters.
    // If simulateSpawnOnly is true, the function does not really spawn the next item.  It will just go to the 
    // next spawnpoint and change its internal tracking data, e.g., the next item id.
    //
    public void SpawnNext(QuestBase quest, bool simulateSpawnOnly)
    {
        // In picker mode the index comes from the simulated sequence, and occupancy, sync state
        // and disabled items are all ignored.
        if (SimulateIndexPicker != null)
        {
            // SimulateIndexPicker mode!
            int index = SimulateIndexPicker.GetNextRandomIndex(true);
            if (!simulateSpawnOnly)
            {
                Sps[index].SpawnNext(quest, this.mItemId, this.microgameType, this.microgameConfig);
            }
            return;
        }
        List<SpawnPoint> freeSps = new List<SpawnPoint>();
        foreach (SpawnPoint sp in Sps)
        {
            if (!sp.IsOccupied())
            {
                // A synced point counts as free only while it still has respawn items queued. An
                // unsynced point counts as free whenever it is unoccupied.
                if (sp.synced && sp.respawnItems.Count != 0)
                {
                    freeSps.Add(sp);
                }
                else if (!sp.synced)
                {
                    freeSps.Add(sp);
                }
            }
        }
        
        if (freeSps.Count == 0)
        {
            Debugger.LogError("No free spawnpoints left! " + mItemId);
            return;
        }
        int idx = mRandomSpawner.Next(freeSps.Count);
        bool shouldRemove = false;
        string next = freeSps[idx].CheckNext();
        if (!string.IsNullOrEmpty(next))
        {
            long uuid = ConvertUUID(next);
            // A disabled item is dropped from the point's queue instead of spawned, so this call
            // spawns nothing.
            if (mDisabled.Contains(uuid))
            {
                shouldRemove = true;
            }
        }
        if (shouldRemove)
        {
            freeSps[idx].RemoveNext();
        }
        else
        {
            freeSps[idx].SpawnNext(quest, this.mItemId, this.microgameType, this.microgameConfig);
        }
    }

    public void Disable(long number)
    {
        if (!mDisabled.Contains(number))
        {
            mDisabled.Add(number);
        }
    }

    //WA5#SEC04 pick the data that actually contains the number from the UUID string.
    private long ConvertUUID(string uuid)
    {
        long id = 0;
        string[] vals = uuid.Split('-');
        // Only the second and third dash-separated groups are joined and parsed as hex. A string
        // with fewer groups, or one that fails to parse, yields 0.
        if (vals.Length >= 3)
        {
            string val = vals[1] + vals[2];
            try
            {
                id = long.Parse(val, System.Globalization.NumberStyles.HexNumber);
            }
            catch { }
        }
        return id;
    }

    private void OnLoaded(string path, System.Object gameObj, System.Object param)
    {
        Transform sps = (UnityEngine.Object.Instantiate(gameObj as GameObject)).transform;
        ProcessTransform(sps);
    }

    private void ProcessTransform(Transform sps)
    {
        int childCount = sps.childCount;
        if (SimulateIndexPicker != null && mInstanceId != null)
        {
            // The picker is only initialised when an instance id was supplied. Without one,
            // SpawnNext in picker mode uses a picker that was never initialised.
            SimulateIndexPicker.Init(childCount, (int)mInstanceId.ObjectNumber, mRandomPickerCount);
        }
        Sps = new SpawnPoint[childCount];
        // Each child transform becomes one spawn point at the same index, and each point takes the
        // set's synced flag. The template is destroyed afterwards.
        for (int itr = childCount - 1; itr >= 0; itr--)
        {
            Sps[itr] = new SpawnPoint(sps.GetChild(itr));
            Sps[itr].synced = this.synced;
        }
        GameObject.DestroyImmediate(sps.gameObject);
        Loaded = true;
        // Every queued caller is invoked once with its own parameter. The queue is then cleared,
        // and a later Load, finding the set loaded, invokes its callback at once.
        if (mCallbackList.Count > 0)
        {
            foreach (CallbackArgs cbArgs in mCallbackList)
            {
                cbArgs.callback.Invoke(this, cbArgs.callbackParam);
            }
        }
        mCallbackList.Clear();
    }
}
