/*
 * Moves a camera from the active camera's pose to a predefined target pose, orbiting around the
 * reference object go in the horizontal plane. OnInit saves the start pose, then calls Move, which
 * reads the targets, snaps the player into place and copies the lens settings. OnInit then
 * precomputes the orbit angle, axis and radii. Update advances a parameter t by speed every frame
 * and interpolates the orbit position, height and rotation from these values. Once t passes 1, it
 * sends a single "RewardCameraEnd" notification. OnInit must run first, or Update interpolates
 * from zeroed fields.
 */
using UnityEngine;

public class RewardCamera : CameraScript
{
    public GameObject go;
    
    public Transform definedCameraTransformTo;
    public Transform definedPlayerTransformTo;
    
    private Quaternion mSaveCamRot;
    private Vector3 mSaveCamPos = Vector3.zero;
    
    private Vector3 mPlayerRotationTo = Vector3.zero;
    private Vector3 mPlayerPositionTo = Vector3.zero;
    
    private Quaternion mRotationTo;
    private Vector3 mPositionTo = Vector3.zero;
    
    private float mPositionTime = 0.0f;
    public float speed = 0.05f;
    
    private Vector3 centerRotation = Vector3.zero;
    private Vector3 directionFrom = Vector3.zero;
    private Vector3 directionTo = Vector3.zero;
    
    private float distanceFrom = 0.0f;
    private float distanceTo = 0.0f;
    
	private float diferenceAngle = 0.0f;
    private Vector3 diferenceAxis = Vector3.zero;
    
    public bool update = true;
    
    private Vector3 lookTo = Vector3.zero;
    
    private void OnEnable()
    {
    }
    
    /// <summary>
    /// Order matters: the active camera's pose is saved before Move, because Move puts this camera
    /// at that saved pose.
    /// </summary>
    public void OnInit()
    {
        OnClose();
        CameraController.Instance.Deactivate(this);
        
        mSaveCamPos = CameraController.Instance.activeCamera.transform.position;
        mSaveCamRot = CameraController.Instance.activeCamera.transform.rotation;
        
        mPositionTime = 0;
        
        Move();
        
        centerRotation = go.transform.position;
        // Both directions are measured from go and then have their y zeroed, so the orbit turns
        // only about a vertical axis.
        directionFrom = mSaveCamPos - centerRotation;
        directionTo = mPositionTo - centerRotation;
        
        centerRotation.y = 0;
        
        directionFrom.y = 0;
        directionTo.y = 0;
        
        // FromToRotation gives the turn from the start direction to the target direction, and
        // ToAngleAxis reports it as an angle in degrees about an axis.
        Quaternion.FromToRotation(directionFrom, directionTo).ToAngleAxis(out diferenceAngle, out diferenceAxis);
        
        distanceFrom = directionFrom.magnitude;
        distanceTo = directionTo.magnitude;
        
        // Angles above 180 are folded into the equal shorter turn the other way; for example, 270
        // degrees about +Y becomes 90 degrees about -Y.
        if (diferenceAngle > 180f)
        {
            diferenceAngle = 360.0f - diferenceAngle;
            diferenceAxis = diferenceAxis * -1.0f;
        }
        
        // lookTo ends at the point on the target camera's forward line through mPositionTo that
        // lies nearest to go.
        lookTo = mPositionTo;
        
        Vector3 cameraTo = definedCameraTransformTo.forward;
        
        Vector3 offsetTo = go.transform.position - mPositionTo;
        
        lookTo += Vector3.Project(offsetTo, cameraTo);
    }
    
    /// <summary>
    /// Copies the targets from the defined transforms and matches fov, orthoSize and range to the
    /// active camera. It clears notified so a new end notification can fire, puts this camera at
    /// the saved start pose, and places the player at its target immediately.
    /// </summary>
    private void Move()
    {
        mPlayerPositionTo = definedPlayerTransformTo.position;
        mPlayerRotationTo = definedPlayerTransformTo.rotation.eulerAngles;
        
        mPositionTo = definedCameraTransformTo.position;
        mRotationTo = definedCameraTransformTo.rotation;
        
        CameraScript target = CameraController.Instance.activeCamera;
        
        fov = target.fov;
        orthoSize = target.orthoSize;
        range = target.range;
        
        if (UIManager.Instance != null)
        {
            view = UIManager.Instance.centerFrameRec;
        }
        
        notified = false;
        
        transform.rotation = mSaveCamRot;
        transform.position = mSaveCamPos;
        
        PlayerController.Instance.transform.position = mPlayerPositionTo;
        PlayerController.Instance.transform.rotation = Quaternion.Euler(mPlayerRotationTo);
    }
    
    public void OnClose()
    {
    }
    
    private bool notified;
    
    private void Update()
    {
        // Runs only while t is in [0, 1] and update is set. With speed 0.05, t passes 1 after
        // about 20 frames, and the last step is clamped to 1.
        if (mPositionTime >= 0 && mPositionTime <= 1 && update)
        {
            mPositionTime += speed;
            float t = Mathf.Min(mPositionTime, 1f);
            
            Quaternion angleAxies = Quaternion.AngleAxis(diferenceAngle * t, diferenceAxis);
            
            Vector3 dir = angleAxies * directionFrom;
            
            // The radius changes linearly from distanceFrom to distanceTo, and y is set absolutely
            // from the start height toward the target height. centerRotation then adds only a
            // horizontal offset, because its y was zeroed.
            dir = dir + dir.normalized * (distanceTo - distanceFrom) * t; 
            dir.y = mSaveCamPos.y + (mPositionTo.y - mSaveCamPos.y) * t;
            
            dir = dir + centerRotation;
            
            transform.position = dir;
            
            transform.rotation = Quaternion.Slerp(mSaveCamRot, mRotationTo, t);
        }
        
        // notified limits the notification to one per run; Move resets it.
        if (mPositionTime > 1f && !notified)
        {
            NotificationService<RewardCamera>.Notify("RewardCameraEnd", this);
            notified = true;
        }
    }
    
    /// <summary>
    /// Puts the player target 1.25 units in front of go at the player's current height, facing back
    /// toward go (go's yaw plus 180 degrees).
    /// </summary>
    public void CalculatePlayer()
    {
        mPlayerPositionTo = go.transform.position + go.transform.forward * 1.25f;
        mPlayerPositionTo.y = PlayerController.Instance.transform.position.y;
        
        mPlayerRotationTo = PlayerController.Instance.transform.rotation.eulerAngles;
        mPlayerRotationTo.y = go.transform.rotation.eulerAngles.y + 180;
    }
}
