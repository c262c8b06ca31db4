/*
 * Keeps one set of guidance arrows for the player camera. Active records the arrow type, creates a
 * state-check object under the main camera and asks ArrowResource to load prefabs; the load
 * callbacks build the arrow components and hand them to that checker. The treasure type chains
 * four loads so the treasure arrow gets its map and shovel before ActivateDefault runs, and it
 * refuses further activation until Deactive. Show sets the hide flag of whichever arrows exist,
 * and Deactive tears down the arrows, the checker and every cached prefab instance.
 */
using UnityEngine;

public class ArrowManager
{
    private HintArrow mArrow1 = null;
    private TreasureArrow mArrow2 = null;
    private SpaceRaceArrow mArrow3 = null;
    private ArrowResource mResource = new ArrowResource();
    private bool mAlreadyInTreasureGame = false;
    private GameObject mStateCheck;
    private ArrowStateCheck mArrowStateCheck = null;
    
    /// <summary>
    /// Shared instance; ArrowStateCheck reads its arrowType every frame, so the type set in Active
    /// drives the checker.
    /// </summary>
    public static readonly ArrowManager Instance = new ArrowManager();

    public enum ARROW_TYPE
    {
        NORMAL_ARROW,
        TREASURE_ARROW,
        SPACERACE_ARROW,
    }
    
    /// <summary>
    /// Set by Active before any load starts, so load callbacks, including a synchronous cache hit,
    /// copy the current type into each arrow.
    /// </summary>
    public ARROW_TYPE arrowType;

    public ArrowManager()
    {
    }

    public void Show(bool show)
    {
        if (null != mArrow1)
        {
            mArrow1.hide = !show;
        }

        if (null != mArrow2)
        {
            mArrow2.hide = !show;
        }

        if (null != mArrow3)
        {
            mArrow3.hide = !show;
        }
    }

    /// <summary>
    /// Returns true only when the treasure type was started, and returns false without side effects
    /// when there is no player or a treasure game is already running.
    /// </summary>
    public bool Active(ARROW_TYPE arrow_type)
    {
        if (null == PlayerController.Instance)
        {
            return false;
        }

        if( mAlreadyInTreasureGame )
        {
            return false;
        }

        // The checker is created before loading because OnFinishedLoading1 and
        // OnFinishedLoading2_1 write into it, and a cached prefab calls back at once.
        mStateCheck = new GameObject("StateCheck");
        mArrowStateCheck = mStateCheck.AddComponent<ArrowStateCheck>();
        
        GameObject mainCamera = GameObject.Find("Main Camera");
        mStateCheck.transform.parent = mainCamera.transform;

        arrowType = arrow_type;
        switch (arrow_type)
        {
            case ARROW_TYPE.NORMAL_ARROW:
                mResource.Load(ArrowResource.DEFAULT_ARROW_PREFAB_NAME, OnFinishedLoading1);
                break;
            case ARROW_TYPE.TREASURE_ARROW:
                // Set before the loads so that a second Active call is refused until Deactive
                // resets it.
                mAlreadyInTreasureGame = true;
                mResource.Load(ArrowResource.DEFAULT_ARROW_PREFAB_NAME, OnFinishedLoading1);
                // Starts the chain 2_1, 2_2, 2_3: treasure arrow, then map, then shovel, with each
                // later load begun from the previous callback.
                mResource.Load(ArrowResource.TREASURE_ARROW_PREFAB_NAME, OnFinishedLoading2_1);
                return true;
            case ARROW_TYPE.SPACERACE_ARROW:
                mResource.Load(ArrowResource.DEFAULT_ARROW_PREFAB_NAME, OnFinishedLoadingSpaceRaceArrow);
                break;
        }
        return false;
    }

    private void OnFinishedLoadingSpaceRaceArrow(GameObject obj)
    {
        mArrow3 = obj.GetComponent<SpaceRaceArrow>();
        if (mArrow3 == null)
        {
            mArrow3 = obj.AddComponent<SpaceRaceArrow>();
        }
        mArrow3.arrowType = this.arrowType;
        mArrow3.name = "Space Race Arrow";

        mArrow3.ActivateDefault();
    }

    private void OnFinishedLoading1(GameObject obj)
    {
        mArrow1 = obj.GetComponent<HintArrow>();
        if (mArrow1 == null)
        {
            mArrow1 = obj.AddComponent<HintArrow>();
        }
        mArrow1.arrowType = this.arrowType;
        mArrow1.name = "Task Arrow";

        mArrow1.ActivateDefault();

        mArrowStateCheck.arrow1 = mArrow1;
    }

    private void OnFinishedLoading2_1(GameObject obj)
    {
        // Always adds a new TreasureArrow; its Awake runs during AddComponent, before map and
        // shovel are assigned.
        mArrow2 = obj.AddComponent<TreasureArrow>();
        mArrowStateCheck.arrow2 = mArrow2;

        mResource.Load(ArrowResource.TREASURE_MAP_PREFAB_NAME, OnFinishedLoading2_2);
    }
    private void OnFinishedLoading2_2(GameObject obj)
    {
        mArrow2.back_map = obj;
        mResource.Load(ArrowResource.TREASURE_SHOVEL_PREFAB_NAME, OnFinishedLoading2_3);
    }
    private void OnFinishedLoading2_3(GameObject obj)
    {
        // The shovel starts hidden; only SetState(CLOSE) shows it.
        obj.SetActive(false);
        mArrow2.back_shovel = obj;
        mArrow2.ActivateDefault();
    }

    public void Deactive()
    {
        if (null != mArrow1)
        {
            mArrow1.DeactivateDefault();
            // Destroys only the component; the instantiated GameObjects are destroyed by
            // mResource.Clear at the end.
            GameObject.Destroy(mArrow1);
            mArrow1 = null;
        }
        if (null != mArrow2)
        {
            mArrow2.DeactivateDefault();
            GameObject.Destroy(mArrow2);
            mArrow2 = null;
        }
        
        if (null != mArrow3)
        {
            mArrow3.DeactivateDefault();
            GameObject.Destroy(mArrow3);
            mArrow3 = null;
        }

        GameObject.Destroy(mArrowStateCheck);
        mArrowStateCheck = null;
        GameObject.Destroy(mStateCheck);
        mStateCheck = null;

        mResource.Clear();
        mAlreadyInTreasureGame = false;
    }
}
