/*
 * Finds a camera pose, orbiting lookAtObject, from which the npc appears at screenOffset on
 * screen. On the first Update, an IntroAngleCamera supplies a starting pose. From there a search
 * turns around lookAtObject, first sideways and then vertically, halving the step at each
 * reversal. The found pose replaces NPCbloom's NPC_CameraPoint child, and the player moves to its
 * x and z. When the angle-camera end notification arrives, the old point is restored and the
 * camera is held at the found pose.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour {

    public Camera camera;
    public Vector2 screenOffset = Vector2.zero;
    public GameObject lookAtObject;
    public GameObject npc;
    
    private Vector3 mOldCameraPointPos;
    private Quaternion mOldCameraPointRot;
    private bool mActive;
    private bool mStartLookAt = false;
    
    private Vector3 mFinalPosition = Vector3.zero;
    private Quaternion mFinalRotation = Quaternion.identity;
    
    private bool first = true;
    private Vector2 mPosition = Vector2.zero;
    	
	/// <summary>
	/// The first enable is ignored; each later enable listens once for the angle-camera end
	/// notification.
	/// </summary>
	void OnEnable () { 
        if (first)
        {
            first = false;
            return;
        }
        NotificationService<bool>.AddListener("IntorAngleCameraEnd", DoneAngleView);
        mActive = true;
    }
	
    void OnDisable () {
        mActive = false;
        mStartLookAt = false;
    }
    
    void DoneAngleView( bool done ) {
        // mActive makes this run once per enable. It replaces the NPC_CameraPoint made in Update
        // with a fresh one at the local pose saved before.
        if (mActive)
        {
            NotificationService<bool>.RemoveListener("IntorAngleCameraEnd", DoneAngleView);
            mStartLookAt = true;
            mActive = false;
            GameObject go = GameObject.Find("NPCbloom");
            GameObject cameraPoint = new GameObject("NPC_CameraPoint");
            DestroyImmediate(go.transform.FindChild("NPC_CameraPoint").gameObject);
            cameraPoint.transform.parent = go.transform;
            cameraPoint.transform.localPosition = mOldCameraPointPos;
            cameraPoint.transform.localRotation = mOldCameraPointRot;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (mStartLookAt && mFinalPosition != Vector3.zero)
        {
            camera.transform.position = mFinalPosition;
            camera.transform.rotation = mFinalRotation;
            
            // Looking along the vector from npc to camera turns the npc's forward axis toward the
            // camera every frame.
            Quaternion lookAtRotation = Quaternion.LookRotation(mFinalPosition - npc.transform.position, Vector3.up);
            npc.transform.rotation = lookAtRotation;
        }
        
        
        // mPosition starts at zero and receives the npc's screen position below, so the search
        // normally runs on the first Update only.
        if (mPosition == Vector2.zero)
        {
            GameObject go = GameObject.Find("NPCbloom");
            GameObject cameraPoint = new GameObject("NPC_CameraPoint");
            
            Vector3 oldPosition = camera.transform.position;
            Quaternion oldRotation = camera.transform.rotation;
            // OnInit moves the camera and fills mPositionTo and mRotationTo; the component is
            // removed once that target pose is read.
            IntroAngleCamera introAngle = camera.gameObject.AddComponent<IntroAngleCamera>();
            introAngle.OnInit();
            
            Vector3 newPosition = camera.transform.position;
            Quaternion newRotation = camera.transform.rotation;
            
            camera.transform.position = introAngle.mPositionTo;
            camera.transform.rotation = introAngle.mRotationTo;
            DestroyImmediate(camera.gameObject.GetComponent<IntroAngleCamera>());
            
            camera.transform.LookAt(lookAtObject.transform);
            
            mPosition = camera.WorldToScreenPoint(npc.transform.position);
            
            // The camera orbits lookAtObject at a fixed radius dist. Only the direction orbitDir
            // changes during the search.
            Vector3 orbitDir = camera.transform.position - lookAtObject.transform.position;
            float dist = orbitDir.magnitude;
            orbitDir.Normalize();
            
            float cambioSigno = 1;
            float cambioSigno2 = 1;
            // cambioSigno and cambioSigno2 hold the last direction; each reversal halves the step
            // and resets swept. Example: npc at x 600 with target 400 gives a first negative step,
            // which already halves 8 to 4. Overshooting to 380 then gives a positive step of 2.
            float amount = 8;
            float amount2 = 2;
            
            float swept = 0;
            // Ends within 10 pixels of the target, when a step leaves screen x unchanged, or after
            // steps adding up to 360 without a reversal.
            while (Mathf.Abs(mPosition.x - screenOffset.x) > 10)
            {
                float lastX = mPosition.x;
                
                Quaternion tempRot = Quaternion.LookRotation(orbitDir);
                if (screenOffset.x < mPosition.x)
                {
                    if (cambioSigno > 0)
                    {
                        cambioSigno = -1;
                        swept = 0;
                        amount = amount / 2;
                    }
                    // lookAtObject's rotation is used to turn orbitDir and is left at the last
                    // search direction afterwards.
                    lookAtObject.transform.rotation = tempRot;
                    lookAtObject.transform.RotateAroundLocal(Vector3.up, -amount);
                    orbitDir = lookAtObject.transform.forward;
                }
                else if (screenOffset.x > mPosition.x)
                {
                    if (cambioSigno < 0)
                    {
                        cambioSigno = 1;
                        swept = 0;
                        amount = amount / 2;
                    }
                    lookAtObject.transform.rotation = tempRot;
                    lookAtObject.transform.RotateAroundLocal(Vector3.up, amount);
                    orbitDir = lookAtObject.transform.forward;
                }
                
                camera.transform.position = lookAtObject.transform.position + orbitDir * dist;
                camera.transform.rotation = Quaternion.LookRotation(-orbitDir);
                
                mPosition = camera.WorldToScreenPoint(npc.transform.position);
                swept += amount;
                if (mPosition.x == lastX || swept >= 360)
                {
                    break;
                }
            }
            
            // Same search for screen y, turning about lookAtObject's local right axis with a first
            // step of 2.
            Vector3 axis = Vector3.right;
            swept = 0;
            while (Mathf.Abs(mPosition.y - screenOffset.y) > 10)
            {
                float lastY = mPosition.y;
                
                Quaternion tempRot = Quaternion.LookRotation(orbitDir);
                if (screenOffset.y > mPosition.y)
                {
                    if (cambioSigno2 < 0)
                    {
                        cambioSigno2 = 1;
                        swept = 0;
                        amount2 = amount2 / 2;
                    }
                    lookAtObject.transform.rotation = tempRot;
                    lookAtObject.transform.RotateAroundLocal(axis, amount2);
                    orbitDir = lookAtObject.transform.forward;
                }
                else if (screenOffset.y < mPosition.y)
                {
                    if (cambioSigno2 > 0)
                    {
                        cambioSigno2 = -1;
                        swept = 0;
                        amount2 = amount2 / 2;
                    }
                    lookAtObject.transform.rotation = tempRot;
                    lookAtObject.transform.RotateAroundLocal(axis, -amount2);
                    orbitDir = lookAtObject.transform.forward;
                }
                
                camera.transform.position = lookAtObject.transform.position + orbitDir * dist;
                camera.transform.rotation = Quaternion.LookRotation(-orbitDir);
                
                mPosition = camera.WorldToScreenPoint(npc.transform.position);
                swept += amount2;
                if (mPosition.y == lastY || swept >= 360)
                {
                    break;
                }
            }
            
        
            mFinalPosition = camera.transform.position;
            mFinalRotation = camera.transform.rotation;
            
            camera.transform.position = newPosition;
            camera.transform.rotation = newRotation;
            
            mOldCameraPointPos = go.transform.FindChild("NPC_CameraPoint").localPosition;
            mOldCameraPointRot = go.transform.FindChild("NPC_CameraPoint").localRotation;
            
            DestroyImmediate(go.transform.FindChild("NPC_CameraPoint").gameObject);
            
            // The camera returns to its pre-search pose; only cameraPoint keeps the found pose,
            // and parenting after placement keeps that world pose.
            camera.transform.position = oldPosition;
            camera.transform.rotation = oldRotation;
            
            cameraPoint.transform.position = mFinalPosition;
            cameraPoint.transform.rotation = mFinalRotation;
            cameraPoint.transform.parent = go.transform;
            
            camera.gameObject.AddComponent<IntroAngleCamera>();
            PlayerController.Instance.position = new Vector3(mFinalPosition.x, PlayerController.Instance.position.y, mFinalPosition.z);
            
            
        }
    }
}
