/*
 * Spawns a particle sparkle from the asset held by the asset-loading component, places it at the
 * pattern's start dot nudged toward the camera, and runs it through three states. In Staying,
 * Update snaps it back to the start position every frame. In Moving, only outside calls to
 * UpdatePosition move it. In GoingBack, FixedUpdate steps a Tweener3D toward the start node, and
 * Update returns to Staying once the tween's elapsed time reaches its duration. Until Start has
 * created the sparkle, most calls do nothing.
 */
using UnityEngine;
using System;

//Use Tweener3D instead of Tweener in order to handle 3D transform
public class MgConnectTheDotsSparkleScript : MonoBehaviour 
{
	#region Variables
    public enum SparkleStatus {
        Staying,
        Moving,
        GoingBack
    }

    /// <summary>
    /// Null until InitializeScript succeeds, so most methods check it and return early;
    /// DestroyResource destroys it.
    /// </summary>
    private GameObject mSparkleGO; //The sparkle GO which will be added by this script.
	private SparkleStatus mSparkleStatus;

	private Tweener3D mTweener;
	private string mSparkleName = "MgConnectTheDots_Sparkle";
	private float mTweenerDuration = 1.0f;
	#endregion
	
	#region Public functions
	/// <summary>
	/// Copies the values onto the sparkle's legacy ParticleEmitter and ParticleAnimator, logging an
	/// error for whichever one is absent; does nothing when the sparkle does not exist yet.
	/// </summary>
	private void SetupSparkleProperties(float minSize, float maxSize, 
	                                  float minEnergy, float maxEnergy,
	                                  float minEmission, float maxEmission, 
	                                  Vector3 rndVelocity, Vector3 ellipsoid, float damping)
	{
        if (mSparkleGO != null)
        {
            ParticleEmitter pe = mSparkleGO.GetComponent<ParticleEmitter>();
            ParticleAnimator pa = mSparkleGO.GetComponent<ParticleAnimator>();

            if (pe != null)
            {
                pe.minSize = minSize;
                pe.maxSize = maxSize;
                pe.minEnergy = minEnergy;
                pe.maxEnergy = maxEnergy;
                pe.minEmission = minEmission;
                pe.maxEmission = maxEmission;
                pe.rndVelocity = rndVelocity;
            }
            else
                Debugger.LogError("MgConnectTheDots: ParticleEmitter script not found.");

            if (pa != null)
            {
                pa.damping = damping;
            }
            else
                Debugger.LogError("MgConnectTheDots: ParticleAnimator script not found.");
        }
	}

	public void SetupSparklePropertiesForStayingStatus()
	{
		// The staying and moving presets differ only in particle energy (0.1–0.2 versus 0.3–0.4)
		// and random velocity (0.17 versus 0.27 per axis), so moving particles live longer and
		// spread wider.
		SetupSparkleProperties(0.02f, 0.07f, 0.1f, 0.2f, 400f, 500f, new Vector3(0.17f, 0.17f, 0.17f), new Vector3(0f, 0.05f, 0.05f), 0.45f);
	}
	
	public void SetupSparklePropertiesForMovingStatus()
	{
        SetupSparkleProperties(0.02f, 0.07f, 0.3f, 0.4f, 400f, 500f, new Vector3(0.27f, 0.27f, 0.27f), new Vector3(0f, 0.05f, 0.05f), 0.45f);
	}
	
	public void DestroyResource()
	{
        Destroy(mSparkleGO);
	}
	
	public void GobackToStartPosition()
	{
		SetSparkleStatus(SparkleStatus.GoingBack);
	}
	
	public void SetSparkleStatus(SparkleStatus ss)
	{
		mSparkleStatus = ss;
		
		// Staying runs the staying preset twice, once inside SetSparkleToInitialPosition and once
		// directly. Moving only records the status; the moving preset is not applied here.
		if (mSparkleStatus == SparkleStatus.Staying)
		{
			Reset();
			SetSparkleToInitialPosition();
			SetupSparklePropertiesForStayingStatus();
		}
		else if (mSparkleStatus == SparkleStatus.Moving)
		{
		}
		else if (mSparkleStatus == SparkleStatus.GoingBack)
		{
			MgConnectTheDotsMeshPatternScript patternScript
				= gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
			
			if (patternScript != null)
			{
				// The tween runs from the sparkle's local position to the start node's world
				// position over mTweenerDuration (1 s), easing out. Without a pattern component
				// the status still becomes GoingBack, but no tween is created.
				mTweener = new Tweener3D();
				if (mTweener != null)
				{
                    mTweener.Tween(mSparkleGO.transform.localPosition,
						patternScript.GetStartNodeGO().transform.position, mTweenerDuration,
						TweenInterpolation.ExponentialEaseOut);
				}
			}
		}
	}
	#endregion

	#region Finite state machine	
	// Use this for initialization
	void Start () 
	{
		InitializeScript();
	}

    private Vector3 ApplyOffsetForSparkle(Vector3 pos)
    {
        MgConnectTheDotsMainCameraScript cameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if (cameraScript == null)
            return Vector3.zero;
        var eCamera=cameraScript.cameraObject.GetComponent<Camera>();
        // Pulls the point 0.1 units toward the camera so the sparkle sits in front of the dot. For
        // example, pos (0,0,0) with the camera at (0,0,-10) gives (0,0,-0.1).
        var resultVector = pos + 0.1f * (eCamera.transform.position - pos).normalized;

        return resultVector;
    }
	
	/// <summary>
	/// Falls back to the world origin when the pattern component or its start object is missing.
	/// </summary>
	Vector3 GetSparkleInitialPosition()
	{
		MgConnectTheDotsMeshPatternScript patternScript 
			= gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		
		if (patternScript != null)
		{
            if (patternScript.GetStartGameObject() == null)
            {
                Debugger.LogError("patternScript.GetStartGameObject() == null");
                return Vector3.zero;
            }
			return patternScript.GetStartGameObject().transform.position;
		}
		
		return Vector3.zero;
	}
	
	void ApplySparkleToInitialPosition()
	{
        MgConnectTheDotsMeshPatternScript patternScript 
            = gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();

        if (patternScript == null)
            return;

        if (mSparkleGO != null)
            mSparkleGO.transform.position = ApplyOffsetForSparkle(GetSparkleInitialPosition()) ;
	}

    public void SetSparkleToInitialPosition()
    {
        ApplySparkleToInitialPosition();
        SetupSparklePropertiesForStayingStatus();
    }

    /// <summary>
    /// Every path returns without changing any state.
    /// </summary>
    public void Reset()
    {
        if (mSparkleGO == null)
            return;

        MgConnectTheDotsMeshPatternScript patternScript
            = gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();

        if (patternScript == null)
            return;
    }
	
	void InitializeScript()
	{
		MgConnectTheDotsMeshPatternScript patternScript 
			= gameObject.GetComponent<MgConnectTheDotsMeshPatternScript>();
		MgConnectTheDotsAssetLoadingScript assetLoadingScript
			= gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
		
		if (assetLoadingScript != null && patternScript != null)
		{
			// Spawned at the origin and then moved to the offset start position on the next lines.
			mSparkleGO = UnityEngine.Object.Instantiate(assetLoadingScript.sparkleAssetGO, new Vector3(0f, 0f, 0f), Quaternion.identity) 
				as GameObject;

            if (mSparkleGO == null)
            {
                Debugger.LogError("MgConnectTheDots: Failed to instantiate sparkle asset");
                return;
            }

            mSparkleGO.name = mSparkleName;
            mSparkleGO.transform.position = ApplyOffsetForSparkle(GetSparkleInitialPosition());
            mSparkleGO.layer = MgConnectTheDots.gameLayer;

            // Entering Staying here also applies the staying particle preset.
            SetSparkleStatus(SparkleStatus.Staying);
		}
	}
	

	
	public void UpdatePosition(Vector3 pos)
	{
        // Ignored outside Moving, so the Staying snap and the GoingBack tween are not overridden
        // by outside position updates.
        if (mSparkleStatus != SparkleStatus.Moving || mSparkleGO == null)
            return;

		Vector3 newPos = ApplyOffsetForSparkle(pos);
		mSparkleGO.transform.position = newPos;
	}
	
	void OnUpdateStaying()
	{
        ApplySparkleToInitialPosition();
	}
	
	void OnUpdateMoving() 
	{
		
	}
	
	void OnUpdateGoingBack()
	{
		// The return counts as finished only when elapsedTime lies within 0.000001 of duration.
		// Status is set directly, so the Staying setup in SetSparkleStatus is skipped; the next
		// Update simply resumes snapping to the start position.
		if (mTweener != null && Mathf.Abs(mTweener.elapsedTime - mTweener.duration) < 0.000001f)
		{
			mTweener = null;
			mSparkleStatus = SparkleStatus.Staying;
		}
	}
	
	void Update () 
	{
		if (mSparkleStatus == SparkleStatus.Staying)
			OnUpdateStaying();
		else if (mSparkleStatus == SparkleStatus.Moving)
			OnUpdateMoving();
		else if (mSparkleStatus == SparkleStatus.GoingBack)
			OnUpdateGoingBack();
	}
	
	void FixedUpdate()
	{
		if (mSparkleStatus == SparkleStatus.Staying)
		{
		}
		else if (mSparkleStatus == SparkleStatus.Moving)
		{
			;
		}
		else if (mSparkleStatus == SparkleStatus.GoingBack)
		{
			// The tween advances by the fixed timestep, and its returned point becomes the
			// sparkle's world position.
			mSparkleGO.gameObject.transform.position = mTweener.Update(Time.fixedDeltaTime);
		}		
	}
	#endregion
}
