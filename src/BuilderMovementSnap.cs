/*
 * Shared snapping helper for builder items: a single static instance holds the tile grid size and
 * origin and the left and right rotation steps. GetClosestAvailableTile prefers a free MOUNT point
 * below the given object and otherwise floors a position onto the tile grid. GetRotationAngle
 * snaps yaw to 45 degrees and turns one step.
 */
using System;
using UnityEngine;
using System.Linq;

public class BuilderMovementSnap 
{
	public enum Direction
	{
        LEFT,
        RIGHT
	};

    public float mTileHeight = 1.0f;
    public float mTileWidth = 1.0f;
    public Vector3 mStartTilePos = new Vector3( 0, 0, 0 );
    public float mSnapDistance = 0.8f;
    public Vector3 mRotationLeftAngle = Vector3.left + Vector3.forward;
    public Vector3 mRotationRightAngle = Vector3.right + Vector3.forward;


    public static BuilderMovementSnap Instance = new BuilderMovementSnap();

    public Vector3 GetClosestAvailableTile(GameObject obj, Vector3 position )
    {
        Vector3 realPos = Vector3.zero;

        // See if we need to drop onto an object
        Vector3 start = obj.transform.position + Vector3.up * 0.1f;
        Ray ray = new Ray( start, Vector3.down );
        // Only the Default layer is tested, and the ray starts 0.1 above the object's own position
        // rather than the given position.
        int layerMask = ( 1 << RaycastLayer.Default );

        RaycastHit[] hits = Physics.RaycastAll( ray, 100.0f, layerMask );
        foreach ( RaycastHit hit in hits )
        {
            Transform transf = hit.collider.gameObject.transform.parent;
            while ( transf != null && transf.gameObject.transform.parent != null )
            {
                transf = transf.gameObject.transform.parent;
            }



            // If several qualifying mounts are hit, the last one in the hit array wins.
            if ( hit.collider.gameObject.name.Contains( "MOUNT" ) && transf.gameObject.GetComponent<BuilderMovableObject>() == null )
            {
                realPos = hit.collider.gameObject.transform.position;
            }
        }

        // Example with 1x1 tiles and origin 0: x 2.7 becomes 2 and x -0.3 becomes -1, while y is
        // kept. A mount at the world origin also takes this grid path.
        if ( realPos.sqrMagnitude == 0.0f )
        {
            realPos.x = Mathf.Floor( position.x / mTileWidth ) * mTileWidth + mStartTilePos.x;
            realPos.z = Mathf.Floor( position.z / mTileHeight ) * mTileHeight + mStartTilePos.z;
            realPos.y = position.y;
        }


        return realPos;
    }

    public Quaternion GetRotationAngle(Quaternion rot, Direction dir)
    {
        // Floors the yaw to a multiple of 45 degrees, so 100 becomes 90, keeping pitch and roll.
        float yRotSnap = rot.eulerAngles.y - rot.eulerAngles.y % 45.0f;
        Vector3 snap = new Vector3( rot.eulerAngles.x, yRotSnap, rot.eulerAngles.z );
        rot = Quaternion.Euler( snap );

        Quaternion newAngle = rot;
        if ( dir == Direction.LEFT )
        {
            newAngle = rot * Quaternion.FromToRotation( Vector3.forward, mRotationLeftAngle );
        }
        else
        {
            newAngle = rot * Quaternion.FromToRotation( Vector3.forward, mRotationRightAngle );
        }

        return newAngle;
    }
}
