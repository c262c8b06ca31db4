using System;
using UnityEngine;

// Cannon controller
public class CannonController : MonoBehaviour
{
    /// <summary>
    /// Cannon elevation is limited to the first quadrant, from horizontal to straight up.
    /// </summary>
    private const float cMinAngle = 0.0f;		// min angle
    private const float cMaxAngle = 90.0f;		// max angle

    public float destructionRadius;			// destruction radius
    public GameObject prefabProjectile;		// projectile prefab

    public float velocity = 10.0f;			// projectile velocity
    public float explosionForce = 100.0f;	// explosion force
    public float explosionRadius = 5.0f;	// explosion radius
    public float destructionDelay = 0.1f;	// destruction time delay
    public float minimumHitVelocity = 4.0f;	// minimum hit velocity
    public float projectileDelay = 1.0f;	// projectile delay
    public float projectileTimeOut = 5.0f;	// projectile time out
    /// <summary>
    /// Passed to the camera script added in Start.
    /// </summary>
    public float minimumFOV = 30.0f;		// minimum field of view
    public float maximumFOV = 42.0f;		// Maximum field of view

    private ProjectileController mProjectileScript;	// projectile script

    private BlockManager mBlocksScript;				// blocks script

    // camera
    private Camera mSceneCamera;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
		// find camera
		mSceneCamera = MiniGameManager.Instance.FindMiniGameCamera();

		// found
		if (mSceneCamera != null)
		{
			// add camera script
			UpdateMiniGameCamera scriptUpdateMiniGameCamera = mSceneCamera.gameObject.AddComponent<UpdateMiniGameCamera>();

			// initialize
			scriptUpdateMiniGameCamera.minimumFOV = minimumFOV;
			scriptUpdateMiniGameCamera.maximumFOV = maximumFOV;
		}
		else
		{
			// Without a camera the aim is measured from screen origin.
			Debug.LogError("CannonController - camera not found");
		}

		// add block script
		mBlocksScript = gameObject.AddComponent<BlockManager>();

		// set explosion parameters
		mBlocksScript.SetExplosionParameters(
			explosionForce,
			explosionRadius,
			destructionRadius,
			destructionDelay,
			minimumHitVelocity);

		// find block objects and add them
		GameObject []blocks = GameObject.FindGameObjectsWithTag("AngryNixDestructable");

		// fill in
		if (blocks != null)
		{
			// add
			foreach (GameObject item in blocks)
			{
				// Blocks are collected once at start; blocks tagged later are not managed.
				mBlocksScript.AddBlock(item);
			}
		}
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (MiniGameManager.Instance.IsPaused)
            return;
        
		// cannon screen position
		Vector2 targetPosition = Vector2.zero;

		// position of a rocket
		if (mSceneCamera != null)
		{
			// get current rectangle
			Rect currentRec = mSceneCamera.rect;

			// modify
			if (UIManager.Instance != null)
			{
				// The cannon's screen position is computed with the camera temporarily set to the
				// UI centre frame, then restored, so aiming matches the visible frame.
				mSceneCamera.rect = UIManager.Instance.centerFrameRec;
			}

			// rocket screen position
			targetPosition = mSceneCamera.WorldToScreenPoint(transform.position);

			// restore
			mSceneCamera.rect = currentRec;
		}

		// cursor posiiton
		Vector2 cursorPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y) ;

		// angle to cursor
		float angle = Mathf.Atan2(cursorPos.y - targetPosition.y, cursorPos.x - targetPosition.x) * 180.0f / Mathf.PI;

		// set angle
		SetAngle(angle);

		// fire on click
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			// Clicks over a UI widget do not fire.
			if (UIManager.Instance == null ||
				UIManager.Instance.widgetUnderMouse == null)
			{
				FireCannon();
			}
		}
    }

	// set angle
	void SetAngle(float angle)
	{
		// rotation
		Vector3 rotation = transform.rotation.eulerAngles;

		// rotate
		rotation.z = Mathf.Clamp(angle, cMinAngle, cMaxAngle);

		// rotate
		transform.rotation = Quaternion.Euler(rotation);
	}

	// fire cannon
	void FireCannon()
	{
		if (mProjectileScript == null)
		{
			// Without a prefab, an existing scene object named "Bullet" is reused and hidden on
			// hit instead of destroyed.
			GameObject projectileObject = (prefabProjectile != null) ? (UnityEngine.Object.Instantiate(prefabProjectile)) : GameObject.Find("Bullet");

			if (projectileObject != null && projectileObject.GetComponent<Rigidbody>() != null)
			{
				// add script
				mProjectileScript = projectileObject.AddComponent<ProjectileController>();

				// initialize projectile parameters
				mProjectileScript.timeDelay = projectileDelay;
				// Created only once; the same projectile is fired again each time canFire is true.
				mProjectileScript.timeOut = projectileTimeOut;
				mProjectileScript.hideOnHit = (prefabProjectile == null);
			}
			else
			{
				Debug.LogError("CannonController - projectile or its rigid body not found");
			}

		}

		// canFire blocks firing until the previous shot has hidden itself.
		if (mProjectileScript != null && mProjectileScript.canFire)
		{
			// show
			mProjectileScript.gameObject.SetActiveRecursively(true);

			// fire
			mProjectileScript.Fire(transform.position + new Vector3(0.0f, 0.0f, 0.5f), velocity * transform.right);

			// get trigger
			LDSimpleTrigger simpleTrigger = GetComponent<LDSimpleTrigger>();

			// start
			if (simpleTrigger != null)
			{
				// start
				simpleTrigger.StartScript();
			}
		}
	}
}
