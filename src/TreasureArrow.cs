/*
 * Treasure-hunt indicator drawn on a separate camera layer. Awake removes the Treasure layer from
 * the player camera. ActivateDefault puts the indicator, map and shovel on that layer and adds a
 * child camera that clears only depth and renders only that layer. SetState, called every frame by
 * ArrowStateCheck, shows the objects for the distance band, while LateUpdate keeps the indicator
 * in front of the camera and scales and fades it with distance. Both do nothing until
 * ActivateDefault sets mAllEnabled.
 */
using UnityEngine;

public class TreasureArrow : TaskItemIndicator
{

	#region Properties
	/// <summary>
	/// The indicator's scale range, as multipliers of BASIC_SIZE, used by PulsingSize; the shovel
	/// stays fixed at MAX_SIZE.
	/// </summary>
	private const float MAX_SIZE = 1.8f;
	private const float MIN_SIZE = .6f;
	private readonly Vector3 BASIC_SIZE = new Vector3(1.0f, 1.0f, 1.0f);
	
	/// <summary>
	/// Distance bands read by ArrowStateCheck and by PulsingSize, all set in Awake.
	/// </summary>
	public float MIN_DISTANCE;
	public float MEDIUM_DISTANCE;
	public float MAX_DISTANCE;

    public GameObject back_map;
    public GameObject back_shovel;
    private GameObject back_camera;
    
    private bool mAllEnabled = true;
	#endregion Properties
	
	#region Event functions

	void Awake()
    {
        mAllEnabled = false;
        OnInit();
        // The looker is destroyed right after OnInit; this arrow does not use it.
        GameObject.Destroy(looker);
        looker = null;

        // The & 31 keeps the shift within 0 to 31; clearing that bit stops the player camera
        // drawing treasure objects, which only the extra camera renders.
        playerCamera.GetComponent<Camera>().cullingMask &= ~(1 << (RaycastLayer.Treasure & 31));
        
        MIN_DISTANCE = GeneralTaskConfiguration.Instance.mTreasureTriggerDistance;
        // MIN comes from the task configuration, while the two outer bands are fixed at 10 and 13.
        MEDIUM_DISTANCE = 10f;
        MAX_DISTANCE = 13f;
    }
    
    public override void ActivateDefault()
    {
        mAllEnabled = true;
        if (null != indicator && null != playerCamera)
        {
            // 1.5 units ahead of the camera and 0.43 up. The map and shovel are parented to the
            // camera, but the indicator's world position is recomputed in LateUpdate.
            Vector3 position = playerCamera.transform.position + (playerCamera.transform.forward * 1.5f);
            position += (playerCamera.transform.up * .43f);
            indicator.transform.localScale = BASIC_SIZE;
            indicator.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
            indicator.transform.position = position;
            indicator.GetComponent<Renderer>().material.shader = Shader.Find("Particles/Alpha Blended");
            indicator.layer = RaycastLayer.Treasure;
            
            back_map.transform.parent = playerCamera.transform;
            back_map.transform.localScale = new Vector3(3, 3, 1);
            back_map.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
            back_map.transform.localPosition = new Vector3(0.02f, 0.44f, 1.55f);
            back_map.GetComponent<Renderer>().material.shader = Shader.Find("UI2DShader");
            back_map.layer = RaycastLayer.Treasure;
            
            back_camera = new GameObject();
            back_camera.transform.parent = playerCamera.transform;
            Camera camera = back_camera.AddComponent<Camera>();
            back_camera.name = "Treasure_Camera";
         	back_camera.layer = RaycastLayer.Treasure;
            back_camera.transform.localPosition = Vector3.zero;
            back_camera.transform.localRotation = Quaternion.identity;
            camera.clearFlags = CameraClearFlags.Depth;
            // Projection settings are copied from the player camera so treasure objects line up
            // with the scene it draws.
            camera.orthographic = playerCamera.GetComponent<Camera>().orthographic;
            camera.orthographicSize = playerCamera.GetComponent<Camera>().orthographicSize;
            camera.nearClipPlane = playerCamera.GetComponent<Camera>().nearClipPlane;
            camera.farClipPlane = playerCamera.GetComponent<Camera>().farClipPlane;
            camera.fieldOfView = playerCamera.GetComponent<Camera>().fieldOfView;
            camera.rect = playerCamera.GetComponent<Camera>().rect;
            camera.depth = 0;
            // A new camera's mask includes every layer, so this AND leaves only the Treasure bit.
            camera.cullingMask &= (1 << (RaycastLayer.Treasure&31));
            
            back_shovel.transform.parent = playerCamera.transform;
            back_shovel.transform.localScale = BASIC_SIZE * MAX_SIZE;
            back_shovel.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
            // The shovel takes the indicator's world position, so it appears where the indicator
            // would be.
            back_shovel.transform.position = position;
            back_shovel.GetComponent<Renderer>().material.shader = Shader.Find("UI2DShader");
            back_shovel.layer = RaycastLayer.Treasure;
        }
    }
    
    void LateUpdate()
    {
        if (!mAllEnabled)
        {
            return;
        }
        if (TaskController.Instance.currentPlayerTask == null)
        {
            return;
        }

        if (null != indicator && null != playerCamera)
        {
            Vector3 position = playerCamera.transform.position + (playerCamera.transform.forward * 1.5f);
            position += (playerCamera.transform.up * .43f);
            indicator.transform.position = position;
        }

        float distance = float.MaxValue;
        Vector3? nearestPosition = new Vector3(0, 0, 0);
        // The distance is queried again here, separately from ArrowStateCheck, to drive the
        // pulsing.
        TaskController.Instance.currentPlayerTask.GetDistanceToNearestTaskItem(ref distance, ref nearestPosition, true);

        PulsingSize(distance);
    }
    
    #endregion Event functions
    
    public override void SetState(Arrow_State state)
    {
        if (!mAllEnabled)
        {
            return;
        }

        // Stored even for states without a case below; PulsingSize reads it.
        arrowState = state;

        switch (state)
        {
            case Arrow_State.HIDE:
                indicator.SetActive(false);
                back_map.SetActive(false);
                back_shovel.SetActive(false);
                break;
            case Arrow_State.CLOSE:
                back_map.SetActive(true);
                indicator.SetActive(false);
                back_shovel.SetActive(true);
                break;
            // MIDDLE and FAR show the same objects and differ only in the stored arrowState.
            case Arrow_State.MIDDLE:
                indicator.SetActive(true);
                back_map.SetActive(true);
                back_shovel.SetActive(false);
                break;
            case Arrow_State.FAR:
                indicator.SetActive(true);
                back_map.SetActive(true);
                back_shovel.SetActive(false);
                break;
        }
    }
    
    private void PulsingSize(float dist)
    {
        if (arrowState == Arrow_State.HIDE)
        {
            return;
        }

        // active is the legacy GameObject flag; while the indicator is off, as in CLOSE, its size
        // is left unchanged.
        if (indicator.active)
        {
            Vector3 max = BASIC_SIZE * MAX_SIZE;
            Vector3 min = BASIC_SIZE * MIN_SIZE;
            
            // Linear from MAX_SIZE at MIN_DISTANCE to MIN_SIZE at MAX_DISTANCE; with MIN 4, dist
            // 10 gives 1.8-1.2*6/9 = 1.0. Outside that range the distance is clamped.
            dist = Mathf.Clamp(dist, MIN_DISTANCE, MAX_DISTANCE);
            Vector3 scale = max - (max - min) * (dist - MIN_DISTANCE) / (MAX_DISTANCE - MIN_DISTANCE);
            
            // Alpha maps the scale onto 0.1 to 1.0: a scale of 1.0 gives 0.1 + 0.4/1.2*0.9 = 0.4,
            // and at MIN_DISTANCE or closer the indicator is fully opaque.
            float alpha = 0.1f + (scale.x - min.x) / (max.x - min.x) * 0.9f;
            
            // _TintColor belongs to the Particles/Alpha Blended shader set in ActivateDefault;
            // only its alpha is replaced.
            Color color = indicator.GetComponent<Renderer>().material.GetColor("_TintColor");
            color = new Color(color.r, color.g, color.b, alpha);
            indicator.GetComponent<Renderer>().material.SetColor("_TintColor", color);

            indicator.transform.localScale = scale;
        }
    }
	
	public override void DeactivateDefault()
    {
        Object.Destroy(back_map);
        back_map = null;
        Object.Destroy(back_shovel);
        back_shovel = null;
        Object.Destroy(back_camera);
        back_camera = null;
        TaskGUI.Instance.ShowTaskHint(false);
        // Calls OnDestroy directly; ArrowManager destroys the component itself right after this
        // returns.
        this.OnDestroy();
    }
}
