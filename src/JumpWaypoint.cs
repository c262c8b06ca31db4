/*
 * When something enters the trigger and a next waypoint is set, gives that object a new
 * MoveAlongCurve running from here to that waypoint.
 */
using UnityEngine;

public class JumpWaypoint : MonoBehaviour {

    //optional (not defining one means no jump)
    public GameObject nextWaypoint;
	
	//these three calcualtated at jump time
    private Vector3 start;
    private Vector3 end;
    private Vector3 middle;

    public float height = 20;
    public float speed = 1;

    void OnTriggerEnter(Collider other)
    {
        if (nextWaypoint == null) { return; }

        start = transform.position;
        end = nextWaypoint.transform.position;
        // The midpoint lies halfway in x and z and height above this point: start (0,0,0) and end
        // (10,0,4) give (5,20,2).
        middle = start + new Vector3((end.x - start.x) / 2, height, (end.z - start.z) / 2);

        MoveAlongCurve moveFollow = other.gameObject.AddComponent<MoveAlongCurve>();
		moveFollow.Init(start, end, middle, speed);
     }
}
