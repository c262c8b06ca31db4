/*
 * Drags and rotates a placeable builder item, snapping it to mount points, floor tiles, terrain or
 * wall and placement surfaces. Move casts a ray from the mouse cursor, walks its hits, and chooses
 * a target position and rotation, asking the shared BuilderMovementSnap instance for tile
 * positions. Doors, windows and roof decorations instead take the pose of a mount point, and a
 * yard item already standing there is moved to the OffScreen layer until the item leaves that
 * point. Rotate turns the item one left step of the shared instance, at most once per half second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BuilderMovableObjectSnap : BuilderMovableObject
{
    /// <summary>
    /// Time of the last accepted rotation; 0 means Rotate has not run yet, so the first call
    /// rotates at once.
    /// </summary>
    float mStartRotationTime = 0.0f;
    /// <summary>
    /// Height added above floor and terrain positions so the item sits just over the surface.
    /// </summary>
    float mVerticalOffset = 0.02f;

    public BuilderMovableObjectSnap()
	{
	}

    protected override void Start()
    {
        base.Start();
    }

    public override void Rotate()
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        
        BuilderMovementSnap movement = BuilderMovementSnap.Instance;
        
        // Stops any drift of a dynamic body; kinematic bodies are left as they are.
        if ( !rigidbody.isKinematic )
        {
            rigidbody.velocity = Vector3.zero;
        }

        // Example: a first call at t=3.0 stores 3.0 and rotates, calls at 3.2 return early, and a
        // call at 3.6 stores 3.6 and rotates again.
        if ( mStartRotationTime == 0.0f )
        {
            mStartRotationTime = Time.time;
        }
        else if ( Time.time - mStartRotationTime < 0.5f )
        {
            return;
        }
        else if ( Time.time - mStartRotationTime >= 0.5f )
        {
            mStartRotationTime = Time.time;
        }

        // The yaw is first floored to a multiple of 45 degrees and then turned one step; with the
        // default step a yaw of 100 becomes 90 and then 45.
        transform.rotation = movement.GetRotationAngle( rigidbody.rotation, BuilderMovementSnap.Direction.LEFT );
    }

    public override void Move()
    {
        // Each call recomputes the target from scratch, so mWall and mParent are reset before the
        // hits are examined.
        mWall = false;
        Rigidbody rigidbody = GetComponent<Rigidbody>();

        Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

        // Only colliders on these four layers are considered.
        int layerMask = ( 1 << RaycastLayer.Default ) | ( 1 << RaycastLayer.Terrain ) | ( 1 << RaycastLayer.MazeWalls ) | ( 1 << RaycastLayer.Spawned );

        RaycastHit[] hits = Physics.RaycastAll( ray, 100.0f, layerMask );
        Vector3 pos = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        mParent = null;
        // found carries over to later hits: once it is set, later floor, terrain, wall and
        // placement hits are skipped, but a later MOUNT hit can still overwrite pos and rotation.
        bool found = false;
        bool setMountPoint = false;
        GameObject mountPoint = null;
        foreach ( RaycastHit hit in hits )
        {
            Transform transf = hit.collider.gameObject.transform;
            // Climbs to the root object so that a mount belonging to another movable item can be
            // recognised and ignored.
            while ( transf != null && transf.parent != null )
            {
                transf = transf.parent;
            }

            List<ItemType> itemTypeNew = gameObject.GetComponent<CollisionDetectionItem>().itemTypes;
            // A MOUNT collider is used only if its root is not a movable item and this item's
            // CollisionDetectionItem types include neither Placable nor Yard.
            if ( hit.collider.gameObject.name.Contains( "MOUNT" ) && transf.gameObject.GetComponent<BuilderMovableObject>() == null &&
                !itemTypeNew.Contains( ItemType.Placable ) && !itemTypeNew.Contains( ItemType.Yard ) )
            {
                pos = hit.collider.transform.position;
                mParent = hit.collider.gameObject;
                Vector3 newForward = hit.collider.transform.forward;
                // Mounts whose forward points mostly upward (dot above 0.785398163) turn the
                // item's mUp onto that direction; other mounts make the item face along the
                // mount's forward.
                if ( Vector3.Dot( newForward, Vector3.up ) > 0.785398163f )
                {
                    rotation = Quaternion.FromToRotation( mUp, newForward );
                }
                else
                {
                    rotation = Quaternion.LookRotation( newForward );
                }

                found = true;
            }

            if ( !found && hit.collider.gameObject.name.Contains( "floor" ) )
            {
                // Floor hits snap to the tile grid and are raised by mVerticalOffset, with the
                // floor recorded as mParent.
                pos = BuilderMovementSnap.Instance.GetClosestAvailableTile( hit.collider.gameObject, hit.point ) + Vector3.up * mVerticalOffset;
                mParent = hit.collider.gameObject;

            }
            else if ( !found && hit.collider.gameObject.name.Contains( "Terrain" ) )
            {
                pos = BuilderMovementSnap.Instance.GetClosestAvailableTile( hit.collider.gameObject, hit.point );
                float x = pos.x;
                float z = pos.z;
                // Height is sampled at the hit point, converted to 0..1 coordinates across the
                // terrain size, while x and z keep the tile-snapped values.
                pos = Vector3.up * Terrain.activeTerrain.transform.position.y + Vector3.up * Terrain.activeTerrain.terrainData.GetInterpolatedHeight( ( hit.point.x - Terrain.activeTerrain.transform.position.x ) / Terrain.activeTerrain.terrainData.size.x,
                                                                                                                               ( hit.point.z - Terrain.activeTerrain.transform.position.z ) / Terrain.activeTerrain.terrainData.size.z ) +
                                                                                                                               Vector3.up * mVerticalOffset;
                pos.x = x;
                pos.z = z;
                Vector3 normal = Terrain.activeTerrain.terrainData.GetInterpolatedNormal( ( hit.point.x - Terrain.activeTerrain.transform.position.x ) / Terrain.activeTerrain.terrainData.size.x,
                                                                                                                                  ( hit.point.z - Terrain.activeTerrain.transform.position.z ) / Terrain.activeTerrain.terrainData.size.z );
                // Tilts the item so that its up axis follows the terrain normal.
                rotation = Quaternion.FromToRotation( Vector3.up, normal );
            }
            // Window takes priority over RoofDecoration, and the door prefix is the fallback.
            if ( itemTypes.Contains( ItemType.Window ) || itemTypes.Contains( ItemType.Door ) || itemTypes.Contains( ItemType.RoofDecoration ) )
            {
                string prefix = ".door";
                if ( itemTypes.Contains( ItemType.Window ) )
                {
                    prefix = ".window";
                }
                else if ( itemTypes.Contains( ItemType.RoofDecoration ) )
                {
                        prefix = ".roof";
                }
                mountPoint = GetClosestMountPoint( prefix );
            }

            // A mount point overrides everything chosen so far and ends the loop after this hit.
            if ( mountPoint != null )
            {
                pos = mountPoint.transform.position;
                rotation = mountPoint.transform.rotation;
                // Restores the previously displaced object, and each child that has a
                // MeshRenderer, to the Spawned layer before searching again.
                if ( mReplacedMountObject != null )
                {
                    mReplacedMountObject.layer = RaycastLayer.Spawned;
                    MeshRenderer[] mr = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                    foreach ( MeshRenderer m in mr )
                    {
                        m.gameObject.layer = RaycastLayer.Spawned;
                    }
                }
                mReplacedMountObject = null;


                // Any other yard item within 0.1 of the mount point is moved with its renderer
                // children to OffScreen and remembered so it can be restored; if several match,
                // only the last is remembered.
                foreach ( GSFOID itemGUID in BuilderOptions.Instance.yardItems )
                {
                    ItemBase item = InventoryManager.Instance.GetItemById( itemGUID );

                    if ( item.placeableObject != null && Vector3.Distance( item.placeableObject.transform.position, pos ) < 0.1f &&
                                                item.placeableObject != gameObject )
                    {
                        mReplacedMountObject = item.placeableObject;
                        mReplacedMountObject.layer = RaycastLayer.OffScreen;

                        MeshRenderer[] mr = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                        foreach ( MeshRenderer m in mr )
                        {
                            m.gameObject.layer = RaycastLayer.OffScreen;
                        }
                    }
                }

                setMountPoint = true;
                break;
            }

            if ( !found )
            {
                // A zero pos and the current rotation are stored; unless a later MOUNT hit sets
                // pos, the block after the loop leaves the item where it is.
                if ( mIsWallDecoration || itemTypes.Contains( ItemType.Flooring ) || itemTypes.Contains( ItemType.Wallpaper ) )
                {
                    if ( hit.collider.gameObject.name.Contains( "walls" ) || hit.collider.gameObject.name.Contains( "PLACEMENT" ) )
                    {
                        pos = Vector3.zero;
                        rotation = transform.rotation;
                        found = true;
                        mWall = true;
                    }
                }
            }

            // Roof decorations accept only PLACEMENT surfaces and are handled the same way.
            if ( !found && mIsRoofDecoration )
            {
                if ( hit.collider.gameObject.name.Contains( "PLACEMENT" ) )
                {
                    pos = Vector3.zero;
                    rotation = transform.rotation;
                    found = true;
                    mWall = true;
                }
            }
        }

        if ( !rigidbody.isKinematic )
        {
            rigidbody.velocity = Vector3.zero;
        }

        // A zero position counts as no target, so the item stays put; a target exactly at the
        // world origin is treated the same way.
        if ( pos.magnitude != 0.0f )
        {
            // We didn't find replaced mount point
            if ( !setMountPoint && mReplacedMountObject != null )
            {
                mReplacedMountObject.layer = RaycastLayer.Spawned;
                MeshRenderer[] mr = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                foreach ( MeshRenderer m in mr )
                {
                    m.gameObject.layer = RaycastLayer.Spawned;
                }
                mReplacedMountObject = null;
            }

            // Normal placement lifts the item by 0.001 plus mFloatDistance and adds
            // mMountPosition, while wall placement pushes it out along its own forward by
            // mFloatDistance.
            if ( !mWall )
            {
                transform.position = pos + Vector3.up * 0.001f + ( Vector3.up * mFloatDistance ) + mMountPosition;
            }
            else
            {
                transform.position = pos + transform.forward * mFloatDistance;
            }

            // Identity means no surface supplied a rotation, so the current one is kept.
            if ( rotation != Quaternion.identity )
            {
                if ( transform.rotation != rotation )
                {
                    transform.rotation = rotation;
                }
            }
        }
    }
}
