/*
 * Camera script with a fixed pose: the position and rotation setters store the value and write it
 * to the transform at once, and OnStart applies the stored pair, so a camera whose pose was never
 * set moves to the origin with no rotation. When disabled, a camera flagged to activate on start
 * is removed from the CameraController immediately.
 */
using UnityEngine;

public class SimpleCamera : CameraScript
{
	#region Variables
	
	private Vector3 mPosition = Vector3.zero;
	private Quaternion mRotation = Quaternion.identity;
	
	#endregion
	#region Properties
#region Public Method
	//-------------------------------------------------------------------------
	public Vector3 position 
	{ 
		get { return mPosition; }
		set 
		{ 
			mPosition = value; 
			
			transform.position = mPosition;
		}
	}
	
	//-------------------------------------------------------------------------
	public Quaternion rotation 
	{ 
		get { return mRotation; }
		set 
		{ 
			mRotation = value; 
			
			transform.rotation = mRotation;
		}
	}
	#endregion
    #endregion
	#region Camera Methods

	//-------------------------------------------------------------------------
	protected override void OnStart()
	{
		transform.position = mPosition;
		transform.rotation = mRotation;
	}
	
	//-------------------------------------------------------------------------
	protected override void OnDisable()
	{
		if (activateOnStart && (CameraController.Instance != null))
		{
			CameraController.Instance.DeactivateImmediate(this);
		}
	}
	#endregion
}
