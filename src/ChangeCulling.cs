using UnityEngine;

/// <summary>
/// Sets the active camera's far clip to distance while this object is visible, or near the player
/// and on screen. Otherwise it lowers the far clip.
/// </summary>
public class ChangeCulling : MonoBehaviour {

    public float distance = 150f;
	
	void LateUpdate () {
        
        float d = Vector3.Distance(PlayerController.Instance.position,transform.position);
        if (!GetComponent<Renderer>().isVisible)//if it's not visible
		{
			// Every instance writes the same camera setting, so the last one to run in a frame
			// wins.
			if (d <= distance && CameraManager.Instance.activeCamera.farClipPlane != distance)//check close
			{
	
				Vector2 takenPosition= (Vector2)CameraManager.Instance.activeCamera.WorldToScreenPoint(transform.position);//take screen coords
				if (takenPosition.x > 0 && takenPosition.y > 0)
                        CameraManager.Instance.activeCamera.farClipPlane = distance; //and if they are positive, set the visible distance to the one we want
			}
            else if (CameraManager.Instance.activeCamera.farClipPlane == distance)
            {
               // Lowered only when the far clip equals this instance's distance, so values set
               // elsewhere are left alone, and only where the raising above would not hold.
               Vector2 takenPosition = (Vector2)CameraManager.Instance.activeCamera.WorldToScreenPoint(transform.position);
               if (d > distance || takenPosition.x <= 0 || takenPosition.y <= 0)
                   CameraManager.Instance.activeCamera.farClipPlane = 54; 
            }
		}
        else //if the object is visible put the clipping distance to the max one
			if (CameraManager.Instance.activeCamera.farClipPlane != distance)
				{
					CameraManager.Instance.activeCamera.farClipPlane = distance;
				}
	}
}
