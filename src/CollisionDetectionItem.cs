/*
 * Keeps a movable item standing on valid ground while it is being placed. While isActive, Update
 * reacts to any change of position or rotation by calling CheckArea. CheckArea casts rays down at
 * the four rotated corners of the footprint collider, totals the hits on movable-type objects into
 * mCounter and sets isInArea. A pose with fewer than four hits, or outside the area, is undone by
 * restoring prevPosition and prevRotation. On the first check, with no stored pose, the item is
 * moved near the spawn through FindFence and FindGround instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CollisionDetectionItem : MonoBehaviour
{
    public List<ItemType> itemTypes;
    private GSFOID mItemCategory;
    private Vector3? prevPosition;
    private Quaternion prevRotation = Quaternion.identity;
    private bool mIsActive;
    private ObjectIdentifier.ObjectType mMovable;
    /// <summary>
    /// Both movable fields start as yardMovable, so Start and Update pick the same type unless
    /// these values are changed.
    /// </summary>
    private ObjectIdentifier.ObjectType mMovableFloor = ObjectIdentifier.ObjectType.yardMovable;
    private ObjectIdentifier.ObjectType mMovableYard = ObjectIdentifier.ObjectType.yardMovable;

    /// <summary>
    /// Holds the total of movable-type hits under the four corners from the last CheckArea; a
    /// corner over several matching objects adds one for each.
    /// </summary>
    private int mCounter = 0;
    public bool isInArea = false;
    public GSFOID itemCategory
    {
        get { return mItemCategory; }
        set { mItemCategory = value; }
    }

    public bool isActive
    {
        get
        {
            return mIsActive;
        }

        set
        {
            mIsActive = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (BuilderOptions.Instance.isInMaze)
        { mMovable = mMovableFloor; }
        else
        {
            mMovable = mMovableYard;
        }
    }

    /// <summary>
    /// Returns whether the item counts as inside the player's area and leaves the corner hit total
    /// in mCounter for Update. Wall decorations skip the test and report a count of 4. With no
    /// footprint collider, it returns false without touching isInArea or mCounter.
    /// </summary>
    public bool CheckArea()
    {
        if (itemTypes.Contains(ItemType.WallDecoration))
        {
            isInArea = true;
            mCounter = 4;
            return true;
        }
        BoxCollider bounds = null;
        BoxCollider[] colliders = transform.GetComponentsInChildren<BoxCollider>();
        // The loop never stops at a match, so the last FOOTPRINT or Clone collider in child order
        // wins, even a Clone that comes after a FOOTPRINT.
        foreach (BoxCollider bc in colliders)
        {
            if (bc.name.Contains("FOOTPRINT"))
            {
                bounds = bc;
            }
            else if (bc.name.Contains("Clone"))
            {
                bounds = bc;
            }
        }
        if (bounds == null)
        {
            return false;
        }
        Vector3 center = transform.position;
        float x = bounds.size.x / 2;
        float z = bounds.size.z / 2;
        List<GameObject> hitList = new List<GameObject>();
        hitList.AddRange(GetHitList(ApplyRotation(new Vector3(x, 0, z), center), mMovable));
        hitList.AddRange(GetHitList(ApplyRotation(new Vector3(x, 0, -z), center), mMovable));
        hitList.AddRange(GetHitList(ApplyRotation(new Vector3(-x, 0, z), center), mMovable));
        hitList.AddRange(GetHitList(ApplyRotation(new Vector3(-x, 0, -z), center), mMovable));
        mCounter = hitList.Count;
        isInArea = false;
        // In the maze, or while an ItemDragBack has its renderers untoggled, the test passes
        // without looking at the hits; otherwise a corner must land on BuilderState.mPlayerArea.
        if (BuilderOptions.Instance.isInMaze) { isInArea = true; }
        else if (gameObject.GetComponent<ItemDragBack>() != null && gameObject.GetComponent<ItemDragBack>().RenderersToggled == false)
        {
            isInArea = true;
        }
        else
        {
            foreach (GameObject o in hitList)
            {
                if (o == BuilderState.mPlayerArea)
                {
                    isInArea = true;
                    break;
                }
            }
        }
        return isInArea;
    }
    void OnDestroy()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (!isActive) { return; }
        mCounter = 0;
        if (itemTypes.Contains(ItemType.Decoration) || itemTypes.Contains(ItemType.Bed) || itemTypes.Contains(ItemType.Chairs) || itemTypes.Contains(ItemType.Rug) || itemTypes.Contains(ItemType.Table) || itemTypes.Contains(ItemType.Placable) || itemTypes.Contains(ItemType.Yard) || itemTypes.Contains(ItemType.MazeItem))
        {
            // A null prevPosition compares unequal to any position, so the first active frame
            // always runs the check.
            if (prevPosition != this.transform.position || !prevPosition.HasValue || prevRotation != transform.rotation)
            {
                if (!itemTypes.Contains(ItemType.WallDecoration))
                {
                    BuilderMovableObject builderObj = gameObject.GetComponent<BuilderMovableObject>();
                    if (builderObj != null && builderObj.fromDock)
                    {
                        if (!BuilderOptions.Instance.isInMaze)
                        {
                            mMovable = mMovableYard;
                        }
                        else
                        {
                            mMovable = mMovableFloor;
                        }
                    }
                    CheckArea();
                    BoxCollider bounds = null;
                    BoxCollider[] colliders = transform.GetComponentsInChildren<BoxCollider>();
                    foreach (BoxCollider bc in colliders)
                    {
                        if (bc.name.Contains("FOOTPRINT"))
                        {
                            bounds = bc;
                        }
                        else if (bc.name.Contains("Clone"))
                        {
                            bounds = bc;
                        }
                    }
                    if (bounds == null)
                    {
                        return;
                    }
                    float x = bounds.size.x / 2;
                    float z = bounds.size.z / 2;
                    // Example: hits under only three corners give mCounter 3, so the pose is
                    // rejected even if one of them is the player area.
                    if (mCounter < 4 || !isInArea)
                    {
                        // With no stored pose there is nothing to revert to, so the item is
                        // relocated and that pose is stored without a further check.
                        if (!prevPosition.HasValue)
                        {
                            float bound = 0;
                            // The larger half size is used, so a 2 by 4 footprint gives bound 2,
                            // and FindFence places the item 4 units from the wall hit.
                            if (x < z)
                            {
                                bound = z;
                            }
                            else
                            {
                                bound = x;
                            }
                            Vector3 newPosition = FindFence(bound);
                            transform.position = new Vector3(newPosition.x, FindGround(newPosition), newPosition.z);
                            prevPosition = transform.position;
                            prevRotation = transform.rotation;
                        }
                        else if (prevPosition.HasValue)
                        {
                            transform.position = prevPosition.Value;
                            transform.rotation = prevRotation;
                        }
                    }
                    else
                    {
                        prevPosition = transform.position;
                        prevRotation = transform.rotation;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a local corner offset about the vertical axis by the item's yaw and adds it to center;
    /// pitch and roll are ignored and point.y is kept. Example: at yaw 90 the offset (1, 0, 2)
    /// becomes (2, 0, -1), matching Unity's own rotation.
    /// </summary>
    private Vector3 ApplyRotation(Vector3 point, Vector3 center)
    {
        Vector3 finalPoint = Vector3.zero;
        finalPoint.x = point.x * Mathf.Cos(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) - point.z * Mathf.Sin(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
        finalPoint.z = point.x * Mathf.Sin(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) + point.z * Mathf.Cos(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
        return center + new Vector3(finalPoint.x, point.y, finalPoint.z);
    }


    private int FindHits(Vector3 position, ObjectIdentifier.ObjectType movable)
    {
        int hitCount = 0;
        // Unlike GetHitList, the ray starts at position itself rather than one unit above.
        RaycastHit[] hits = Physics.RaycastAll(position, Vector3.down, 10, 1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain | 1 << RaycastLayer.Spawned);
        foreach (RaycastHit h in hits)
        {
            if (ObjectIdentifier.ObjectIsOfType(movable, h.collider.gameObject))
            {
                hitCount++;
            }
        }
        return hitCount;
    }

    private List<GameObject> GetHitList(Vector3 position, ObjectIdentifier.ObjectType movable)
    {
        List<GameObject> retVal = new List<GameObject>();
        // Starting one unit above the corner catches surfaces slightly higher than the pivot; the
        // same object may be returned for several corners.
        RaycastHit[] hits = Physics.RaycastAll(position + Vector3.up, Vector3.down, 10, 1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain | 1 << RaycastLayer.Spawned);
        foreach (RaycastHit h in hits)
        {
            if (ObjectIdentifier.ObjectIsOfType(movable, h.collider.gameObject))
            {
                retVal.Add(h.collider.gameObject);
            }
        }
        return retVal;
    }

    private Vector3 FindFence(float bound)
    {
        RaycastHit hit;
        // Falls back to the room spawn when there is no yard spawn, and returns the origin when
        // neither exists.
        GameObject yard = ObjectIdentifier.GetObjectOfType(ObjectIdentifier.ObjectType.yardSpawn);
        if (yard == null)
        {
            yard = ObjectIdentifier.GetObjectOfType(ObjectIdentifier.ObjectType.roomSpawn);
        }
        if (yard == null)
        {
            return Vector3.zero;
        }

        Vector3 temp = transform.position;
        temp.y = yard.transform.position.y;
        transform.position = temp;
        Physics.Linecast(transform.position, yard.transform.position + Vector3.up, out hit, 1 << RaycastLayer.MazeWalls | 1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain);
        if (hit.collider == null)
        {
            Physics.Linecast(yard.transform.position + Vector3.up, transform.position, out hit, 1 << RaycastLayer.MazeWalls | 1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain);
        }

        Vector3 direction = yard.transform.position - transform.position;

        // Moving the item to the spawn's height first makes the direction horizontal; the result
        // is the wall hit pushed towards the spawn by twice the bound.
        return hit.point + (direction / direction.magnitude) * bound * 2;
    }

    private float FindGround(Vector3 pos)
    {
        // Takes the first hit on a collider named with Terrain or Floor in the array RaycastAll
        // returns, which is not sorted by distance; returns 0 when no such hit lies within 10
        // units below.
        RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.down, 10, 1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.name.Contains("Terrain"))
            {
                return hit.point.y;
            }
            if (hit.collider.name.Contains("Floor"))
            {
                return hit.point.y;
            }
        }
        return 0;
    }
}
