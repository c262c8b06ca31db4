/*
 * Spins the object about rotationAxis on the "FrameUpdate10" notification instead of Update.
 * DoUpdate is subscribed by autoTrigger in Start, by StartScript or by OnBecameVisible while
 * mEnabled is set. It is unsubscribed when the object becomes invisible, is disabled or destroyed,
 * when EndScript runs, or when DoUpdate throws. Objects with a MeshRenderer thus turn only while
 * on screen.
 */
using UnityEngine;


[AddComponentMenu("Scripts/LD/LD Rotate Object")]
public class LDRotateObject : LDScript
{
    public bool autoTrigger;   
    private bool mEnabled;
    bool hasMesh;
    public Vector3 rotationAxis = Vector3.up;
    public float rotationSpeed = 100;
	void Awake()
	{
		// Cached in Awake so Start and StartScript can rely on it without looking up the component
		// again.
		hasMesh = gameObject.GetComponent<MeshRenderer>() != null;
	}
    private void Start()
    {
        if (autoTrigger)
        {
            mEnabled = true;

            //We can leave out the frame updates if the mesh is visible
            if (!hasMesh)
                NotificationService<float>.AddListener("FrameUpdate10", DoUpdate);
        }
    }


    void OnBecameInvisible()
    {
        RemoveListener();
    }

    void OnBecameVisible()
    {
        if (mEnabled)
        {
            NotificationService<float>.AddListener("FrameUpdate10", DoUpdate);
        }
    }

    void DoUpdate(float tm)
    {
        try
        {
            if (mEnabled)
            {
                // Time.deltaTime is used even though this runs on the FrameUpdate10 notification,
                // every tenth frame, so it turns a tenth of rotationSpeed degrees a second.
                transform.Rotate(rotationAxis * Time.deltaTime * rotationSpeed);
            }
        }
        catch (System.Exception)
        {
            // Any failure, such as a destroyed transform, unsubscribes so the same error doesn't
            // repeat on every tick.
            RemoveListener();
        }
    }

    public override void StartScript()
    {
        mEnabled = true;
        // A mesh that is off-screen is left unsubscribed; OnBecameVisible subscribes it later
        // because mEnabled is already set.
        if (!hasMesh || GetComponent<MeshRenderer>().isVisible)
        {
            // Removing first keeps a repeated StartScript from leaving two subscriptions.
            RemoveListener();
            NotificationService<float>.AddListener("FrameUpdate10", DoUpdate);
        }
    }

    public override void EndScript()
    {
        mEnabled = false;
        RemoveListener();
        goToNextScript();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    protected override void OnDisable()
    {
        RemoveListener();
        // The base OnDisable also unregisters this script from LDScriptManager.
        base.OnDisable();
    }

    void RemoveListener()
    {
        NotificationService<float>.RemoveListener("FrameUpdate10", DoUpdate);
    }
}
