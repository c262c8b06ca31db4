using UnityEngine;

// Faces camera using special script, since billboard shader lock rotation-fu 
public class FaceCamera : MonoBehaviour 
{
	public Camera overrideCamera ;

	private void Awake()
	{
		// Without a renderer OnBecameVisible never fires, so the listener is added here and stays
		// until destroy.
		if (GetComponent<Renderer>() == null) {
			// we dont have a renderer so lets assume we are visible from start
			NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
		}
	}

	private void OnBecameVisible()
	{
		NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
	}
	
	private void OnBecameInvisible()
	{
		// Removal depends on the service matching a new delegate to the same target and method as
		// the one added.
		NotificationService<float>.RemoveListener("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
	}
	
	private void OnDestroy() 
	{	
		NotificationService<float>.RemoveListener("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
	}

	private void DoUpdate( float delta ) 
	{
		// overrideCamera wins; with neither camera available the rotation is left alone.
		if ( overrideCamera != null )
			transform.LookAt( overrideCamera.transform );
		else if (CameraManager.Instance != null && CameraManager.Instance.activeCamera != null)
			transform.LookAt( CameraManager.Instance.activeCamera.transform );
	}
}
