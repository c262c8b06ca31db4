/*
 * Marks the object that the orbit camera edge-scrolls around while it is being dragged. One
 * instance at a time is kept in mInstance, and enabling a new one destroys the previous component.
 * On enable it also sets the camera's initialMove, so scrolling waits until the cursor has left
 * the edges. Whenever the object's position has changed since the last frame, the mouse position
 * is passed to OrbitCamera.OnTargetMouseDrag, and OrbitCamera.Reset keeps its pivot while an
 * instance exists.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
// OrbitCameraTarget
//-----------------------------------------------------------------------------
[AddComponentMenu("Scripts/Cameras/Orbit Target")]
public class OrbitCameraTarget : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public static OrbitCameraTarget mInstance = null;

	//-------------------------------------------------------------------------
	private void OnEnable()
	{
		if (mInstance != null)
		{
			Destroy(mInstance);
		}
		
		mInstance = this;
		
		camScript = FindObjectOfType(typeof(OrbitCamera)) as OrbitCamera;
		if(camScript != null) 
		{
			camScript.initialMove = true;
		}
	}
	
	//-------------------------------------------------------------------------
	private void OnDisable()
	{
		if (mInstance == this)
		{
			if(mInstance.gameObject.GetComponent<BuilderSelectedMazePiece>() != null)
			{
				Destroy(mInstance.gameObject.GetComponent<BuilderSelectedMazePiece>());
			}
			mInstance = null;
		}
	}
	
	//-------------------------------------------------------------------------
	private OrbitCamera camScript;
	/// <summary>
	/// Starts at zero, so the first Update forwards the mouse unless the object is at the origin.
	/// </summary>
	private Vector3 position = Vector3.zero;

	//-------------------------------------------------------------------------
	private void Update()
	{
		if(position != transform.position) 
		{	
			MouseDrag();	
			position = transform.position;
		}
	}
	
	//-------------------------------------------------------------------------
	private void MouseDrag() 
	{	
		if(camScript == null) 
		{
			camScript = FindObjectOfType(typeof(OrbitCamera)) as OrbitCamera;
			if(camScript == null) 
			{
				Debug.LogError("Edit Camera is missing from _SceneConfig.");
				return;
			}
		}
		
		camScript.OnTargetMouseDrag(Mouse.Instance.position);
	}
}
