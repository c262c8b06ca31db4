/*
 * Makes the mini-game camera follow a target and adds a shake effect. Start resolves the follow
 * target and records the mini-game camera's starting local position as an offset. Each FixedUpdate
 * writes a goal built from the target plus that offset into a shared iTween hashtable, and iTween
 * eases the camera toward it. LateUpdate jitters shakeTarget while the flag set by Shake stays on.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {
	public Transform target;
	public GameObject shakeTarget; 		// The target of the camera shake effect.
	Transform thisTransform;
	Vector2 velocity;
	public float smoothTime = 0.3f;
	static CameraControl instance;
	bool shaking = false;
	Vector3 shake_amount;
	Hashtable ht_cameraMovement;
	
	private Camera mMiniGameCamera = null;
	private Vector3 mInitPosForCamera = Vector3.zero;
	
	public static CameraControl getInstance() {
		// Falls back to a scene search when no Awake has stored an instance yet.
		if(!instance) instance = (CameraControl) FindObjectOfType(typeof(CameraControl));
		return instance;
	}
	
	public void Shake(Vector3 amount, float time) {
		shaking = true;
		shake_amount = amount;
		Invoke("stopShake", time);
	}
	
	void stopShake() {
		// A second Shake before the first timer ends leaves another stopShake pending, so only the
		// last pending call clears the flag.
		if(!IsInvoking("stopShake"))
			shaking = false;
	}
	
	
	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		thisTransform = transform;
		
		if(!target) {
			target = GameObject.Find("Player").transform;
		}
		
		ht_cameraMovement = iTween.Hash("positon", new Vector2(target.position.x, target.position.y), "time", 1f);
		mMiniGameCamera = GameObject.Find ("_MiniGameCamera").GetComponent<Camera>();
		if( null != mMiniGameCamera )
		{
			mInitPosForCamera = mMiniGameCamera.transform.localPosition;
		}
	}
	
	
	void FixedUpdate () {
		
		ht_cameraMovement["position"] = new Vector3(target.position.x, target.position.y + mInitPosForCamera.y, thisTransform.position.z + mInitPosForCamera.z);
		if( null != mMiniGameCamera )
		{
			iTween.MoveUpdate(mMiniGameCamera.gameObject, ht_cameraMovement);
		}				
	}
	
	void LateUpdate() {
		if(shaking) {
			shakeTarget.transform.localPosition = Vector3.zero + new Vector3(Random.Range(-shake_amount.x, shake_amount.x), Random.Range(-shake_amount.y, shake_amount.y), Random.Range(-shake_amount.z, shake_amount.z));
		} 
	}
	
}
