/*
 * Shows a coloured placement marker under an item while it is moved in the builder, and decides
 * each frame whether the item may be dropped where it is. Start lifts the object and calls
 * RayCast, which finds the highest supporting floor or mount below it, before CreateFootPrint
 * builds flat planes sized from child colliders named FOOTPRINT and Spawnpoint. Each Update runs
 * RayCast and then a wall or ground cast that sets mDetected and paints the planes red or green,
 * and LateUpdate moves the planes onto the surfaces found. When the marked item is blocked by
 * another item, a second, passive instance is added to that item and linked back through
 * collidingFootPrint. MouseRelease settles the item, restores it if blocked, picks a parent and
 * removes the component, and OnDestroy cleans up the planes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FootPrint : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every instance: Start lifts the object by it, it becomes
    /// the mover's floatDistance, and wall placement offsets the plane and the object by it along
    /// forward.
    /// </summary>
    public static float mHeight = 0.08f;
    /// <summary>
    /// Set true only by MouseRelease when the drop is blocked and the mover reports fromDock.
    /// </summary>
    public bool destroyObject;
    /// <summary>
    /// Links an active footprint and the passive one it added to the object it hit; a passive
    /// footprint keeps itself alive only while its partner links back to it.
    /// </summary>
    public FootPrint collidingFootPrint;

    /// <summary>
    /// Null on a passive footprint added by RedFootPrint; many branches use this null test to tell
    /// the two modes apart.
    /// </summary>
    private BuilderMovableObject script;
    private GameObject mGameObject;
    /// <summary>
    /// Visible marker plane with its collider removed; null until CreateFootPrint runs.
    /// </summary>
    private GameObject mPlane;
    private GameObject mSpawnPlane;
    /// <summary>
    /// True when the current position is blocked; isPlaceable returns its negation.
    /// </summary>
    private bool mDetected;
    /// <summary>
    /// Item types from a CollisionDetectionItem on this object; stays null without one, and then
    /// neither the wall nor the Placable rules below apply.
    /// </summary>
    private List<ItemType> mCurrent;
    private BoxCollider mCollider;
    private BoxCollider mSpawnCollider;
    private GameObject mMountObject;
    /// <summary>
    /// Whole object found blocking by GroundCapsuleCast; RedFootPrint consumes it and clears it.
    /// </summary>
    private GameObject mHitObject;
    /// <summary>
    /// True only when a BuilderMovableObject was present at Start, so it is false for passive
    /// footprints.
    /// </summary>
    private bool wasMoving;
    private GameObject mYardParent;
    public string DataOutput = string.Empty;
    /// <summary>
    /// Height above the object where RayCast starts its 10-unit downward cast.
    /// </summary>
    public float raycastDistance = 2;

    /// <summary>
    /// World point of the highest floor or terrain under the object, or a point under the mouse
    /// when there is no support or the item is a wall decoration.
    /// </summary>
    private Vector3 mTerrain = Vector3.zero;
    /// <summary>
    /// Holds the world hit point on a mount during RayCast, then an offset from mTerrain; zero when
    /// a floor was the highest support.
    /// </summary>
    private Vector3 mMountPosition = Vector3.zero;
    /// <summary>
    /// Position before the Start lift; OnDestroy puts passive footprints back here.
    /// </summary>
    private Vector3 mStartPosition = Vector3.zero;

    /// <summary>
    /// Returns if placeable at this location
    /// </summary>
    /// <value><c>true</c> if is placeable; otherwise, <c>false</c>.</value>
    public bool isPlaceable
    {
        get
        {
            return !mDetected;
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Read before RayCast and Update, which test mCurrent.
        CollisionDetectionItem item = GetComponent<CollisionDetectionItem>();
        if (item != null)
        {
            mCurrent = item.itemTypes;
        }

        mGameObject = gameObject;
        mYardParent = GameObject.Find("_Yard_Parent");

        // A BuilderMovableObject makes this an active footprint that follows the mover.
        script = GetComponent<BuilderMovableObject>();
        if (script != null)
        {
            script.floatDistance = mHeight;
            wasMoving = true;
        }

        // Recorded before the lift so OnDestroy restores the unlifted position.
        mStartPosition = transform.position;
        transform.position += Vector3.up * mHeight;

        // RayCast comes first so mTerrain and mMountPosition are set when CreateFootPrint calls
        // LateUpdate to place the plane.
        RayCast();
        CreateFootPrint();
    }

    private void Update()
    {
        bool detected = false;
        RayCast();

        // Wall decorations are only valid against a wall the mover reports; off a wall they are
        // always blocked.
        if (mCurrent != null && mCurrent.Contains(ItemType.WallDecoration))
        {
            //Decoration on a wall
            if (script != null && script.wall)
            {
                detected = WallCapsuleCast();
            }
            else
            {
                detected = true;
            }
        }
        else
        {
            // On the ground path a blocked position drops any mount chosen this frame and falls
            // back to the mover's starting parent.
            detected = GroundCapsuleCast();

            if (detected && script != null)
            {
                script.mountParent = script.startParent;
            }

            //Something new started colliding that we didn't pick up from this object.
            if (wasMoving == false)
            {
                // Passive footprints have wasMoving false, so they always show red.
                detected = true;
            }
        }

        // Colours refresh when the state changes, and also every frame while an active footprint
        // holds an unmarked hit object, so RedFootPrint gets the chance to attach a passive
        // footprint to it.
        if (mDetected != detected || (mHitObject != null && mHitObject.GetComponent<FootPrint>() == null && script != null))
        {
            mDetected = detected;

            if (mDetected)
            {
                RedFootPrint();
            }
            else
            {
                GreenFootPrint();
            }
        }

        //Footprint spawned from dock
        if (script == null)
        {
            //Destroy if the object is created but no longer intersectng another object
            if ((collidingFootPrint != null && collidingFootPrint.collidingFootPrint != this)
                || collidingFootPrint == null)
            {
                // A passive footprint ends when it has no partner or its partner now links
                // elsewhere; the partner's link is cleared first.
                if (collidingFootPrint != null)
                {
                    collidingFootPrint.collidingFootPrint = null;
                }

                // Removes only this component, not the game object; OnDestroy then destroys the
                // planes and, since wasMoving is false, moves the object back to mStartPosition.
                Destroy(this);
            }
        }
    }

    private void LateUpdate()
    {
        // Nothing to place until CreateFootPrint has found a FOOTPRINT collider and built the
        // plane.
        if (mPlane == null || mCollider == null)
        {
            return;
        }

        //Heading ItemType Faced Wall
        if (mCurrent != null && mCurrent.Contains(ItemType.WallDecoration))
        {
            Vector3 rotation = mCollider.transform.rotation.eulerAngles;
            Vector3 position = mCollider.transform.position;

            //On a Wall
            if (script != null && script.wall)
            {
                //Apply transform details to footprint
                mPlane.transform.localScale = new Vector3(mCollider.size.x, mCollider.size.z, mCollider.size.y) * 0.1f;
                // A Unity plane is 10 by 10 units, so a 0.1 scale matches the collider: size 2
                // gives scale 0.2 and a 2-unit marker. On a wall, y and z are swapped and the
                // plane is turned 90 degrees about x to stand against the wall.
                rotation.x += 90;
                // With mHeight 0.08 the plane sits 0.03 behind the collider centre along forward.
                position -= transform.forward * (mHeight - 0.05f);
            }
            else //Not on a wall
            {
                // Off a wall the plane lies flat, 0.1 above the point under the mouse.
                mPlane.transform.localScale = mCollider.size * 0.1f;
                position.y = mTerrain.y + 0.1f;
            }

            mPlane.transform.rotation = Quaternion.Euler(rotation);
            mPlane.transform.position = position;
        }
        else //For PLACABLE_ItemType and DECORATION_FLOOR ItemType
        {
            // Floor items put the plane just above the support: terrain y 0 with a mount offset of
            // 0.5 gives 0.55.
            Vector3 position = new Vector3(mCollider.transform.position.x, mTerrain.y + mMountPosition.y + 0.05f, mCollider.transform.position.z);
            mPlane.transform.position = position;
            mPlane.transform.rotation = mCollider.transform.rotation;

            //Spawn Footprint
            if (mSpawnCollider != null)
            {
                // The spawn plane uses the same height and follows its own collider's position and
                // rotation.
                Vector3 pos = new Vector3(mSpawnCollider.transform.position.x, mTerrain.y + mMountPosition.y + 0.05f, mSpawnCollider.transform.position.z);
                mSpawnPlane.transform.position = pos;
                mSpawnPlane.transform.rotation = mSpawnCollider.transform.rotation;
            }
        }
    }

    public void CreateFootPrint()
    {
        // A plane is created on every call, even if no FOOTPRINT collider turns up below.
        mPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
        mPlane.name = "FootPrint";
        // The plane's own collider is removed so the physics casts in this class do not find it.
        Destroy(mPlane.GetComponent<Collider>());

        // Reading material gives this renderer its own material copy, so recolouring one marker
        // leaves others alone.
        mPlane.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");

        // The child search runs only while no FOOTPRINT collider is known.
        if (mCollider == null)
        {
            mSpawnCollider = null;
            mSpawnPlane = null;
            BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider collider in colliders)
            {
                // Only direct children count; if several match, the last one found wins.
                if (collider.name.Contains("FOOTPRINT") && collider.transform.parent == transform)
                {
                    mCollider = collider;
                    mPlane.transform.localScale = collider.size * 0.1f;
                }

                // A Spawnpoint child gets a second plane that is coloured, shown and checked with
                // the main one.
                if (collider.name.Contains("Spawnpoint") && collider.transform.parent == transform)
                {
                    mSpawnCollider = collider;

                    mSpawnPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
                    mSpawnPlane.name = "SpawnFootPrint";
                    Destroy(mSpawnPlane.GetComponent<Collider>());

                    mSpawnPlane.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                    mSpawnPlane.transform.localScale = collider.size * 0.1f;
                }
            }
        }

        // Without a FOOTPRINT collider the plane is still coloured, but LateUpdate returns early
        // and never positions it.
        if (mCollider == null)
        {
            Debugger.LogError("Missing FOOTPRINT collider");
        }

        // Coloured green and placed at once, so the marker is correct before the first Update.
        GreenFootPrint();
        LateUpdate();
    }

    public void RedFootPrint()
    {
        // Only the colour channels change: dark red at half alpha.
        Color color = mPlane.GetComponent<Renderer>().material.color;

        color.r = 0.6f;
        color.g = 0;
        color.b = 0;
        color.a = 0.5f;

        mPlane.GetComponent<Renderer>().material.color = color;

        if (mSpawnPlane != null)
        {
            mSpawnPlane.GetComponent<Renderer>().material.color = color;
        }

        //Footprint spawned from dock
        if (mHitObject != null && mHitObject.GetComponent<FootPrint>() == null && script != null && mHitObject.GetComponent<CollisionDetectionItem>() != null)
        {
            // The hit object must have a CollisionDetectionItem and no FootPrint yet. The added
            // component has no BuilderMovableObject, so its own Start lifts that object, builds a
            // red plane, and its Update keeps it alive while the links are mutual. Clearing
            // mHitObject stops Update's forced refresh.
            mHitObject.AddComponent<FootPrint>().collidingFootPrint = this;
            // GetComponent returns the component just added.
            collidingFootPrint = mHitObject.GetComponent<FootPrint>();
            mHitObject = null;
        }
    }

    public void GreenFootPrint()
    {
        // When an active footprint turns clear, it removes its passive partner; that partner's
        // OnDestroy puts its object back in place.
        if (collidingFootPrint != null && script != null)
        {
            Destroy(collidingFootPrint);
            collidingFootPrint = null;
        }

        Color color = mPlane.GetComponent<Renderer>().material.color;

        color.r = 0;
        color.g = 0.6f;
        color.b = 0;
        color.a = 0.5f;

        mPlane.GetComponent<Renderer>().material.color = color;

        if (mSpawnPlane != null)
        {
            mSpawnPlane.GetComponent<Renderer>().material.color = color;
        }
    }

    public void Show(bool visible)
    {
        // Needs mPlane, so it must not be called before CreateFootPrint.
        mPlane.GetComponent<Renderer>().enabled = visible;

        if (mSpawnPlane != null)
        {
            mSpawnPlane.GetComponent<Renderer>().enabled = visible;
        }
    }

    private void RayCast()
    {
        // Without an editor camera the mouse fallback below cannot be computed, so nothing is
        // updated.
        if (BuilderOptions.Instance.editorCamera == null)
        {
            return;
        }

        bool noSupport = true;
        // No layer mask, so every collider within 10 units below the start point is considered.
        RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.up * raycastDistance, Vector3.down, 10);
        float bestHeight = float.NegativeInfinity;
        foreach (RaycastHit ray in hits)
        {
            // Only hits higher than the best qualifying hit so far are considered, so the highest
            // valid support wins.
            if (bestHeight < ray.point.y)
            {
                GameObject head = WholeObject(ray.collider.gameObject);

                // Yard movables, room floors and objects with Terrain in their name count as
                // ground; they reset the mount offset.
                if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.yardMovable, ray.collider.gameObject))
                {
                    mTerrain = ray.point;
                    noSupport = false;
                    bestHeight = ray.point.y;
                    mMountPosition = Vector3.zero;
                }
                else if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.roomFloor, ray.collider.gameObject) || ray.collider.gameObject.name.Contains("Terrain")) //This is to deal with terrain issues under the house
                {
                    mTerrain = ray.point;
                    noSupport = false;
                    bestHeight = ray.point.y;
                    mMountPosition = Vector3.zero;
                }
                else //static objects we can be mounted on
                {
                    // A mount must belong to another whole object (found through a name containing
                    // OID=) and be on the MazeWalls layer or have MOUNT in its name.
                    if (head != null && head != gameObject && ray.collider.gameObject.layer == LayerMask.NameToLayer("MazeWalls"))
                    {
                        mMountPosition = ray.point;
                        noSupport = false;
                        bestHeight = ray.point.y;
                    }
                    else
                    {
                        if (head != null && head != gameObject && ray.collider.gameObject.name.Contains("MOUNT"))
                        {
                            mMountPosition = ray.point;
                            noSupport = false;
                            bestHeight = ray.point.y;
                        }
                    }
                }
            }
        }

        // Turns the mount point into an offset from the terrain: terrain y 0.2 and mount y 0.7
        // give 0.5. x and z are subtracted too, and a mount whose y is exactly 0 is left as it is.
        if (mMountPosition.y != 0)
        {
            mMountPosition -= mTerrain;
        }

        // The mouse point is projected at the camera's dolly distance, with its y measured against
        // Screen.height.
        if (noSupport || (mCurrent != null && mCurrent.Contains(ItemType.WallDecoration)))
        {
            Vector3 position = CameraManager.Instance.activeCamera.ScreenToWorldPoint(new Vector3(Mouse.Instance.position.x, Screen.height - Mouse.Instance.position.y, BuilderOptions.Instance.editorCamera.GetComponent<DecorationCamera>().dolly));
            mTerrain = position;
        }
        else
        {
            // Otherwise the object rides 0.1 above the highest support.
            transform.position = new Vector3(transform.position.x, bestHeight + 0.1f, transform.position.z);
        }
    }

    private bool WallCapsuleCast()
    {
        // Returns true when blocked. Clear needs a MOUNT surface that holds all four corners and
        // no other wall decoration in the capsule.
        List<GameObject> objectsHit = new List<GameObject>();
        GameObject footPrintHead = WholeObject(gameObject);
        bool mountableSurface = false;
        Vector3 direction, normal;
        RaycastHit[] hits = FindWallHits();
        foreach (RaycastHit ray in hits)
        {
            string currentRayName = ray.collider.gameObject.name;
            direction = ray.collider.transform.forward.normalized;
            normal = ray.normal.normalized;

            int totalMounts = 0;
            GameObject rayHead = WholeObject(ray.collider.gameObject);
            if (currentRayName.Contains("MOUNT"))
            {
                if (mCurrent.Contains(ItemType.WallDecoration))
                {
                    // A plane scaled s spans 10s units, so 5s is the half-extent: scale 0.2 gives
                    // 1 unit from centre to edge.
                    float left_right = mPlane.transform.localScale.x * 5;
                    float up_down = mPlane.transform.localScale.z * 5;

                    Vector3 raySource = Vector3.zero;

                    // A mount whose hit normal is more than 5 degrees from its forward blocks at
                    // once.
                    if (Vector3.Angle(direction, normal) > 5.0f)
                    {
                        return true;
                    }

                    // Each corner ray starts 0.1 in front of the plane and is cast back toward the
                    // wall.
                    raySource = (transform.forward * 0.1f) + (mPlane.transform.position + (transform.right * left_right) + (transform.up * up_down));
                    totalMounts += FindHits(raySource, "MOUNT", -transform.forward, true);

                    raySource = (transform.forward * 0.1f) + (mPlane.transform.position + (transform.right * left_right) + (transform.up * -up_down));
                    totalMounts += FindHits(raySource, "MOUNT", -transform.forward, true);

                    raySource = (transform.forward * 0.1f) + (mPlane.transform.position + (transform.right * -left_right) + (transform.up * up_down));
                    totalMounts += FindHits(raySource, "MOUNT", -transform.forward, true);

                    raySource = (transform.forward * 0.1f) + (mPlane.transform.position + (transform.right * -left_right) + (transform.up * -up_down));
                    totalMounts += FindHits(raySource, "MOUNT", -transform.forward, true);

                    // All four corners must land on a mount facing the right way.
                    if (totalMounts == 4)
                    {
                        mountableSurface = true;
                    }
                }
            }
            else if (!objectsHit.Contains(rayHead) && rayHead != null && rayHead != footPrintHead && rayHead.GetComponentInChildren<CollisionDetectionItem>() != null && rayHead.GetComponentInChildren<CollisionDetectionItem>().itemTypes.Contains(ItemType.WallDecoration))
            {
                // Each other wall decoration is counted once per whole object; any one of them
                // blocks.
                objectsHit.Add(rayHead);
            }
        }

        if (objectsHit.Count == 0 && mountableSurface)
        {
            return false;
        }

        return true;
    }

    private bool GroundCapsuleCast()
    {
        // Returns true when blocked; along the way it sets the mover's mount position and parent,
        // and on a blocked result it sets mHitObject.
        bool detected = false;
        bool mountable = false;
        bool mountableSurface = false;

        GameObject pieceHit = null;
        List<GameObject> footprintHits = new List<GameObject>();
        List<GameObject> nonRugHits = new List<GameObject>();

        string terrain = null;
        GameObject footPrintHitObject = null;

        // Collects the parents of this object's FOOTPRINT colliders, so hits on this item are not
        // treated as obstacles.
        BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider footPrintCollider in colliders)
        {
            if (footPrintCollider.name.Contains("FOOTPRINT"))
            {
                footprintHits.Add(footPrintCollider.transform.parent.gameObject);
            }
        }

        RaycastHit[] hits = FindGroundHits(mPlane);
        RaycastHit[] hitsSpawn = null;
        if (mSpawnPlane != null)
        {
            hitsSpawn = FindGroundHits(mSpawnPlane);
        }

        // The main and spawn hits run through one loop; indices at or past hits.Length read spawn
        // hits, which later rules use to tell the two planes apart.
        int total = hits.Length + (hitsSpawn != null ? hitsSpawn.Length : 0);
        for (int count = 0; count < total; ++count)
        {
            RaycastHit ray = count < hits.Length ? hits[count] : hitsSpawn[count - hits.Length];

            GameObject go = ray.collider.gameObject;

            GameObject rayHead = WholeObject(go);

            // Stays empty when the hit has no whole object or no CollisionDetectionItem.
            List<ItemType> types = new List<ItemType>();

            if (rayHead != null && rayHead.GetComponent<CollisionDetectionItem>() != null)
            {
                types = rayHead.GetComponent<CollisionDetectionItem>().itemTypes;
            }

            // Yard movables count as terrain in a maze, when there is no player area, or when they
            // are the player area; the name is kept for the corner check below.
            if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.yardMovable, ray.collider.gameObject)
                && (BuilderOptions.Instance.isInMaze || BuilderState.GetPlayerArea() == null || ray.collider.gameObject == BuilderState.GetPlayerArea()))
            {
                terrain = ray.collider.gameObject.name;
            }
            else if (ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.roomFloor, ray.collider.gameObject)
                && (BuilderState.GetPlayerArea() == null || ray.collider.gameObject == BuilderState.GetPlayerArea()))
            {
                terrain = ray.collider.gameObject.name;
            }
            else
            {
                //Exclude Terrain from collision Detection
                if (!ray.collider.gameObject.name.Contains("Terrain"))
                {
                    // Placable items gather each distinct non-rug piece under them; more than the
                    // one they mount on blocks later.
                    if (mCurrent != null && mCurrent.Contains(ItemType.Placable))
                    {
                        //Check FootPrint Count on Pieces
                        if (!footprintHits.Contains(rayHead) && !nonRugHits.Contains(rayHead) && !types.Contains(ItemType.Rug))
                        {
                            nonRugHits.Add(rayHead);
                        }

                        int totalMounts = 0;
                        // A MOUNT collider on a piece without AcceptsMountable becomes the mount
                        // target, and the four plane corners are tested against MOUNT colliders
                        // from 0.1 above the mount top.
                        if (script != null && ray.collider.gameObject.name.Contains("MOUNT") && !types.Contains(ItemType.AcceptsMountable))
                        {
                            pieceHit = rayHead;
                            script.mountPosition = new Vector3(0, mMountPosition.y, 0);
                            script.mountParent = ray.collider.gameObject;

                            float y = mTerrain.y + mMountPosition.y + 0.1f;
                            float left_right = mPlane.transform.localScale.x * 5;
                            float up_down = mPlane.transform.localScale.z * 5;

                            totalMounts += FindHits(ApplyRotation(new Vector3(left_right, y, up_down), mPlane.transform), "MOUNT", Vector3.down, false);
                            totalMounts += FindHits(ApplyRotation(new Vector3(left_right, y, -up_down), mPlane.transform), "MOUNT", Vector3.down, false);
                            totalMounts += FindHits(ApplyRotation(new Vector3(-left_right, y, up_down), mPlane.transform), "MOUNT", Vector3.down, false);
                            totalMounts += FindHits(ApplyRotation(new Vector3(-left_right, y, -up_down), mPlane.transform), "MOUNT", Vector3.down, false);

                            if (totalMounts == 4)
                            {
                                mountableSurface = true;
                            }

                            // Once a mount is seen, later non-mount hits in this pass no longer
                            // clear the mover's mount data.
                            mountable = true;
                        }
                        else if (script != null && !mountable)
                        {
                            script.mountPosition = Vector3.zero;
                            script.mountParent = null;
                        }
                    }

                    //Collision Detection - Make sure it's not the same footprint
                    if (
                                (mCurrent != null && !mCurrent.Contains(ItemType.Rug) && !footprintHits.Contains(rayHead) && !types.Contains(ItemType.Rug))
                                ||
                                (mCurrent != null && mCurrent.Contains(ItemType.Rug) && !footprintHits.Contains(rayHead) && types.Contains(ItemType.Rug))
                                ||
                                ((
                                (mCurrent != null && mCurrent.Contains(ItemType.Rug) && !footprintHits.Contains(rayHead) && types.Contains(ItemType.House))
                                ||
                                (mCurrent != null && mCurrent.Contains(ItemType.House) && !footprintHits.Contains(rayHead) && types.Contains(ItemType.Rug))
                                )
                            && (!ray.collider.gameObject.name.Contains("Spawnpoint") && count < hits.Length)))
                    {
                        // Blocks rug on rug, non-rug on non-rug, and rug with house either way;
                        // the rug-house case counts only main-plane hits not on a Spawnpoint
                        // collider. Nothing here applies when mCurrent is null.
                        footPrintHitObject = rayHead;
                        detected = true;
                    }
                }
            }

            //If they are not a parent before and it's not a footprint
            if (!mGameObject.transform.Find(ray.collider.gameObject.name))
            {
                // The ItemProperties check is skipped for a hit whose collider shares a name with
                // a direct child of this object.
                ItemProperties props = ray.collider.gameObject.GetComponent<ItemProperties>();
                if (props != null)
                {
                    // BlockType.All blocks any item.
                    if (props.blockType == ItemProperties.BlockType.All)
                    {
                        footPrintHitObject = rayHead;
                        detected = true;
                    }
                    else
                    {
                        // BlockType.AllExceptRug always records the hit object, but sets detection
                        // only when this item is a Rug.
                        if (props.blockType == ItemProperties.BlockType.AllExceptRug)
                        {
                            footPrintHitObject = rayHead;

                            if (mCurrent != null && mCurrent.Contains(ItemType.Rug))
                            {
                                detected = true;
                            }
                        }
                    }
                }
            }
        }

        //Remove the hit object if it is a footprint.  If there are more than 1 pieces hit then don't allow movement
        if (mCurrent != null && mCurrent.Contains(ItemType.Placable))
        {
            // The mounted piece is not an obstacle; any other piece left in the list blocks and
            // cancels the mount.
            if (pieceHit != null)
            {
                nonRugHits.Remove(pieceHit);
            }

            if (nonRugHits.Count > 0)
            {
                footPrintHitObject = pieceHit;
                mountableSurface = false;
                detected = true;
            }
        }

        // All four corners must land on the surface with the recorded terrain name: one corner
        // past an edge gives 3 hits and a blocked result. No terrain at all also blocks, and
        // neither case sets mHitObject.
        if (terrain != null)
        {
            int totalHits = 0;
            float left_right = mPlane.transform.localScale.x * 5;
            float up_down = mPlane.transform.localScale.z * 5;
            float y = mTerrain.y + 0.1f;
            totalHits += FindHits(ApplyRotation(new Vector3(left_right, y, up_down), mPlane.transform), terrain, Vector3.down, false);
            totalHits += FindHits(ApplyRotation(new Vector3(left_right, y, -up_down), mPlane.transform), terrain, Vector3.down, false);
            totalHits += FindHits(ApplyRotation(new Vector3(-left_right, y, up_down), mPlane.transform), terrain, Vector3.down, false);
            totalHits += FindHits(ApplyRotation(new Vector3(-left_right, y, -up_down), mPlane.transform), terrain, Vector3.down, false);

            if (totalHits < 4)
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        // A fully supported mount clears the collisions found earlier in this pass, except when
        // extra pieces left in nonRugHits have already cleared mountableSurface.
        if (mountableSurface)
        {
            return false;
        }

        // The only place mHitObject is set; Update and RedFootPrint pick it up.
        if (detected)
        {
            mHitObject = footPrintHitObject;
            return true;
        }

        return false;
    }

    private RaycastHit[] FindWallHits()
    {
        //We are going to balance out the forward if they gave us weird X and Z values.
        //Really it should just be one value.

        Vector3 position = mPlane.transform.position;
        // The capsule lies along the plane's longer side with radius equal to half the shorter
        // side, and its ends are pulled in by that radius so the rounded caps meet the plane
        // edges. Scale (0.4, 1, 0.2) gives half-sides 2 and 1, ends 1 unit either side and radius
        // 1.
        float left_right = 0;
        float up_down = 0;

        RaycastHit[] hits;

        if (mPlane.transform.localScale.x > mPlane.transform.localScale.z)
        {
            left_right = mPlane.transform.localScale.x * 5;
            up_down = mPlane.transform.localScale.z * 5;
            left_right -= up_down;
            hits = Physics.CapsuleCastAll(position + (mPlane.transform.right * left_right + mPlane.transform.up), position - (mPlane.transform.right * left_right) + mPlane.transform.up, up_down, -mPlane.transform.up, 2.0f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain) | (1 << RaycastLayer.MazeWalls));
        }
        else
        {
            left_right = mPlane.transform.localScale.z * 5;
            up_down = mPlane.transform.localScale.x * 5;
            left_right -= up_down;
            hits = Physics.CapsuleCastAll(position + (mPlane.transform.forward * left_right) + mPlane.transform.up, position - (mPlane.transform.forward * left_right) + mPlane.transform.up, up_down, -mPlane.transform.up, 2.0f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain) | (1 << RaycastLayer.MazeWalls));
        }

        return hits;
    }

    private RaycastHit[] FindGroundHits(GameObject plane)
    {
        Vector3 position = plane.transform.position;

        float left_right = 0;
        float up_down = 0;

        RaycastHit[] hits;

        // Same capsule shape, started 2 units above the plane and cast 2.5 down. Equal x and z
        // scales give a zero-length segment, so the capsule becomes a sphere.
        if (plane.transform.localScale.x > plane.transform.localScale.z)
        {
            left_right = plane.transform.localScale.x * 5;
            up_down = plane.transform.localScale.z * 5;

            Vector3 up = Vector3.zero;
            up.y = 2.0f;

            left_right -= up_down;

            hits = Physics.CapsuleCastAll(position + plane.transform.right * left_right + up, position - plane.transform.right * left_right + up, up_down, Vector3.down, up.y + 0.5f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain));

            //If nothing was returned then just cast a ray from the middle
            if (hits.Length == 0)
            {
                hits = Physics.RaycastAll(position + up, Vector3.down, up.y + 0.5f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain));
            }
        }
        else
        {
            left_right = plane.transform.localScale.z * 5;
            up_down = plane.transform.localScale.x * 5;

            Vector3 up = Vector3.zero;
            up.y = 2.0f;

            left_right -= up_down;

            hits = Physics.CapsuleCastAll(position + plane.transform.forward * left_right + up, position - plane.transform.forward * left_right + up, up_down, Vector3.down, up.y + 0.5f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain));

            //If nothing was returned then just cast a ray from the middle
            if (hits.Length == 0)
            {
                hits = Physics.RaycastAll(position + up, Vector3.down, up.y + 0.5f, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain));
            }
        }

        return hits;
    }

    private GameObject WholeObject(GameObject go)
    {
        // Climbs to the first ancestor, or the object itself, whose name contains OID=; returns
        // null when the root is reached without one.
        while (!go.name.Contains("OID=") && go.transform.parent != null)
        {
            go = go.transform.parent.gameObject;
        }

        if (go.name.Contains("OID="))
        {
            return go;
        }

        return null;
    }

    public void MouseRelease()
    {
        // No plane means there is no marker to settle.
        if (mPlane == null)
        {
            return;
        }

        // A blocked drop of an item from the dock is flagged through destroyObject.
        if (mDetected && script.fromDock)
        {
            destroyObject = true;
        }

        //Don't move it down when they are on the wall
        if (!script.wall)
        {
            // Drops the item to the support plus mount offset, removing the lift from RayCast.
            transform.position = new Vector3(transform.position.x, mTerrain.y + mMountPosition.y, transform.position.z);
        }
        else
        {
            // On a wall the forward offset is removed instead.
            transform.position -= transform.forward * mHeight;
        }

        script.floatDistance = 0;

        if (mPlane != null)
        {
            Destroy(mPlane);
        }

        if (mSpawnPlane != null)
        {
            Destroy(mSpawnPlane);
        }

        if (mDetected)
        {
            // A blocked drop returns to the mover's start position and rotation, overriding the
            // drop above.
            transform.position = script.startPos;
            transform.rotation = Quaternion.Euler(script.startRot);
        }

        // Only non-dock items get a sound here; dock items get theirs in OnDestroy, which
        // Destroy(this) triggers.
        if (!script.fromDock)
        {
            if (mDetected)
            {
                SoundManager.Instance.PlayMapped("PlaceFurnitureUnsuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds);
            }
            else
            {
                SoundManager.Instance.PlayMapped("PlaceFurnitureSuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds);
            }
        }

        //Reset what we parent to, if we're not overlapping others or innaccurate, (like other mazes)
        if (!CheckForParenting())
        {
            // A false result from CheckForParenting, with the yard parent found at Start, parents
            // the item to the yard.
            if (mYardParent != null)
                transform.parent = mYardParent.transform;
        }

        // Removes the component; OnDestroy runs afterwards.
        Destroy(this);
    }

    void OnDestroy()
    {
        // The sound for dock items follows the final mDetected value.
        if (script != null && script.fromDock)
        {
            if (mDetected)
            {
                SoundManager.Instance.PlayMapped("PlaceFurnitureUnsuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds);
            }
            else
            {
                SoundManager.Instance.PlayMapped("PlaceFurnitureSuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds);
            }
        }
        else
        {
            if (!wasMoving)
            {
                // Passive footprints undo the lift their Start applied.
                transform.position = mStartPosition;
            }
        }

        if (mPlane != null)
        {
            Destroy(mPlane);
        }

        if (mSpawnPlane != null)
        {
            Destroy(mSpawnPlane);
        }
    }

    private void DeletePiece(GameObject go)
    {
        // A maze item is looked up by inventory id, returned to the inventory and removed from the
        // maze and yard lists before the object is destroyed.
        if (go.GetComponent<PlaceableMazeItem>() != null)
        {
            ItemBase item = InventoryManager.Instance.GetItemById(go.GetComponent<PlaceableMazeItem>().inventoryId);
            InventoryManager.Instance.AddToInventoryList(item);
            MazeManager.Instance.RemoveMazeItem(item.playerItem.oid);
            BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
        }
        Destroy(go);
    }

    private Vector3 ApplyRotation(Vector3 point, Transform plane)
    {
        Vector3 position = Vector3.zero;

        // The corner offset is rotated about y by the plane's heading and then added to the
        // plane's position. y is replaced rather than offset. For example, at 90 degrees an offset
        // of (1, 0) becomes (0, -1).
        position.x = point.x * Mathf.Cos(plane.rotation.eulerAngles.y * Mathf.Deg2Rad) + point.z * Mathf.Sin(plane.rotation.eulerAngles.y * Mathf.Deg2Rad);
        position.z = -point.x * Mathf.Sin(plane.rotation.eulerAngles.y * Mathf.Deg2Rad) + point.z * Mathf.Cos(plane.rotation.eulerAngles.y * Mathf.Deg2Rad);

        Vector3 final = plane.position + new Vector3(position.x, 0, position.z);
        // Callers pass an absolute world height in point.y.
        final.y = point.y;

        return final;
    }

    private int FindHits(Vector3 position, string mount, Vector3 direction, bool compareNormal)
    {
        int hitCount = 0;
        // Casts 1 unit and counts every collider whose name contains the given text, so two
        // matching colliders under one ray add 2.
        RaycastHit[] hits = Physics.RaycastAll(position, direction, 1, (1 << RaycastLayer.Default) | (1 << RaycastLayer.Spawned) | (1 << RaycastLayer.Terrain) | (1 << RaycastLayer.MazeWalls));
        foreach (RaycastHit ray in hits)
        {
            if (ray.collider.gameObject.name.Contains(mount))
            {
                if (compareNormal)
                {
                    // With compareNormal, the collider's backward direction must be within 5
                    // degrees of the cast direction.
                    Vector3 normal = -ray.collider.transform.forward.normalized;
                    if (Vector3.Angle(normal, direction) > 5.0f)
                    {
                        continue;
                    }
                }
                hitCount++;
            }
        }

        return hitCount;
    }

    public bool CheckForParenting()
    {
        // Casts from 0.3 above the object, 100 units down, against all layers.
        Ray ray = new Ray(gameObject.transform.position + Vector3.up * 0.3f, Vector3.down);
        RaycastHit[] raycasts = Physics.RaycastAll(ray, 100);
        bool objectOnMaze = false;
        Transform closestMazeObject = null;
        foreach (RaycastHit raycast in raycasts)
        {
            closestMazeObject = raycast.collider.transform;
            // Only when this object is a PlaceableMazeItem does each hit climb to its nearest
            // PlaceableMazeItem ancestor, or stop at the root.
            while (closestMazeObject != null && (gameObject.GetComponent<PlaceableMazeItem>() != null
                && closestMazeObject.gameObject.GetComponent<PlaceableMazeItem>() == null))
            {
                if (closestMazeObject.parent == null)
                {
                    break;
                }
                closestMazeObject = closestMazeObject.parent;
            }
            // Accepts a maze item that is not a BuilderPiece and not at this object's exact
            // position, which keeps the object from parenting to itself.
            if (closestMazeObject.gameObject.GetComponent<BuilderPiece>() == null && closestMazeObject.gameObject.GetComponent<PlaceableMazeItem>() != null
                && closestMazeObject.gameObject.transform.position != gameObject.transform.position)
            {
                CollisionDetectionItem mazeObjectDetection = closestMazeObject.gameObject.GetComponent<CollisionDetectionItem>();
                // Rugs never parent or get parented here; the first accepted hit becomes the
                // parent.
                if (!(mazeObjectDetection != null && mazeObjectDetection.itemTypes.Contains(ItemType.Rug)) && (!(gameObject.GetComponent<CollisionDetectionItem>() != null
                    && gameObject.GetComponent<CollisionDetectionItem>().itemTypes.Contains(ItemType.Rug))))
                {
                    objectOnMaze = true;
                    gameObject.transform.parent = closestMazeObject;
                    break;
                }
            }
        }
        if (!objectOnMaze && BuilderOptions.selectedMazePiece != null)
        {
            // With no maze object below, the selected maze piece, if any, becomes the parent.
            gameObject.transform.parent = BuilderOptions.selectedMazePiece.transform;
        }
        // True only when a parent was set here; a false result makes MouseRelease parent the item
        // to the yard.
        bool haveParent = objectOnMaze || BuilderOptions.selectedMazePiece != null;
        return haveParent;
    }
}
