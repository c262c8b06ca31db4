/*
 * Draws straight segments as stretched cylinders between clicked points and the mouse pointer
 * while Enabled is set. MouseClickPosition passes a screen position to Update, which ends the
 * segment being drawn and starts a new one at that point. The segment in progress follows the
 * mouse every frame. Finished segments are kept in a list and destroyed when Enabled is cleared or
 * the component is destroyed, and a right-click drops the segment in progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class MgConnectTheDotsDrawLineScript : MonoBehaviour 
{
	public Color color = Color.red;
	public float Width = 0.02f;
	
	Vector3 beginPos=Vector3.zero;
	GameObject obj;
	List<GameObject> objs;
	bool lineStarted=false;
	
	bool newPositionReceived = false;

	Vector3 newPositionVector3=Vector3.zero;
	public bool Enabled=false;
	/// <summary>
	/// Reading the value clears the received flag, so each stored click is used by exactly one
	/// read.
	/// </summary>
	Vector3 newPosition{
		get{
			newPositionReceived = false;
			return newPositionVector3;
		}
		set{
			newPositionVector3 = value;
			newPositionReceived = true;
		}
	}
	public void MouseClickPosition( Vector3 pos ) {
		newPosition = pos;
	}

	// Use this for initialization
	void Start () 
	{
		objs = new List<GameObject>();
	}
	
	static Vector3 getPosition(Vector3 pos){
		Vector3 point=pos;
		// Setting z to 2 puts the world point two units in front of the CameraController camera.
		point.z =2;
		point = CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(point);
		return point;
	}
	
	static Vector3 getPosition(){
		Vector3 point=Input.mousePosition;
		point.z =2;
		point = CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(point);
		return point;
	}
	// Update is called once per frame
	void Update () 
	{
      
		if(Enabled)
		{
            // The cast uses Unity's object truth test, which is false once the cylinder has been
            // destroyed.
            if (lineStarted && (bool)obj)
            {
                obj.transform.position = (beginPos + getPosition()) / 2.0f;
                // Unity's cylinder primitive is two units tall, so a y scale of half the distance
                // spans from beginPos to the pointer; points 3 units apart give a scale of 1.5.
                obj.transform.localScale = new Vector3(Width, Vector3.Distance(beginPos, getPosition()) / 2, Width);
                obj.transform.localRotation = Quaternion.FromToRotation(Vector3.up, getPosition() - beginPos);


                // Testing the flag here does not consume it, so the click that finishes this
                // segment also starts the next one in the block below.
                if (newPositionReceived)
                {
                    objs.Add(obj);
                    lineStarted = false;
                }
            }

            if (newPositionReceived && !lineStarted)
            {
				lineStarted=true;
				beginPos=getPosition(newPosition);
				
				MgConnectTheDotsMainCameraScript cam = this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
				if(cam != null){
					// Pulls the start point 0.02 units back along the microgame camera's forward
					// axis, toward that camera.
					beginPos = beginPos - 0.02f*cam.cameraObject.GetComponent<Camera>().transform.forward;
				}
				obj = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
				obj.GetComponent<Renderer>().material.color = color;
            }

			if(Input.GetMouseButtonDown(1))
			{
				if(obj)
				{
					GameObject.DestroyImmediate(obj);
				}
				lineStarted=false;
			}
		}
		else
		{
			// Only finished segments in the list are destroyed here.
			if(objs.Count > 0)
			{	
				for(int i=objs.Count-1;i>-1;i--){
					GameObject.DestroyImmediate(objs[i]);
				}
				
			}
		}
	}

    void OnDestroy()
    {
        if(objs.Count > 0)
        {
			for(int i=0;i<objs.Count;i++){
				GameObject.DestroyImmediate(objs[i]);
			}
		}
	}
}
