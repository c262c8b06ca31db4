/*
 * Shows an arrow that turns on the vertical axis toward a chosen object and fades all child
 * materials in or out over about two seconds. RefreshLookAt caches the FaceCamera objects and
 * named trigger objects. Each Update uses those caches to pick the target: the bloom parent when
 * its trigger is active, nothing when a telescope trigger is active, otherwise the nearest enabled
 * FaceCamera. Fades advance mCurrentTime from 0 to 1, and the wasFading flags mirror that time
 * when a fade is interrupted. IntroAngleCamera calls MakeInvisible and MakeVisible to suspend and
 * resume the arrow.
 */
using UnityEngine;

public class IntroArrow : MonoBehaviour 
{
    private bool mWasVisible = true;
    private float mTotalTime = 2.0f;
    private float mAlfa = 1.0f;
    private float mCurrentTime = 0;
    private bool mActive = true;
    private GameObject bloom = null;
    private GameObject telescope = null;
    private GameObject telescope2 = null;
    private GameObject bloom_parent = null;
    private CameraLookAt findCameraLookAt = null;
    private FaceCamera[] looks;
   
    public GameObject lookAtObject;

    public float minDistanceFromObject = 2.0f;


    private bool wasFadingOut = false;
    private bool wasFadingIn = false;

    /// <summary>
    /// Only the first IntroArrow to run Start becomes the instance.
    /// </summary>
    private static IntroArrow mInstance = null;
    public static IntroArrow Instance
    {
        get
        {
            return mInstance;
        }
    }

	// Use this for initialization
    void Start()
    {

        if (mInstance == null)
        {
            mInstance = this;
        }
        
        // The arrow starts fully transparent and not visible, so the first target found triggers a
        // fade-in.
        MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < rends.Length; ++i)
        {
            foreach (Material mat in rends[i].materials)
            {
                Color col = mat.color;
                col = new Color(col.r, col.g, col.b, 0);
                mat.color = col;
            }
        }

        mWasVisible = false;
        mAlfa = 0.0f;
    }

    /// <summary>
    /// Forces alpha to 0 at once, since Lerp(1, 0, 1) is 0, and stops Update until MakeVisible is
    /// called.
    /// </summary>
    public void MakeInvisible()
    {
        mCurrentTime = 1.0f;        //jeigu desaktyvinam, tai esama alfa reiskme taps 0, kad nesuzalptu
        mAlfa = Mathf.Lerp(1.0f, 0.0f, mCurrentTime);
        MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < rends.Length; ++i)
        {
            foreach (Material mat in rends[i].materials)
            {
                Color col = mat.color;
                col = new Color(col.r, col.g, col.b, mAlfa);
                mat.color = col;
            }
        }

        wasFadingOut = true;
        mActive = false;
    }

    public void MakeVisible()
    {
        mActive = true;
    }

    /// <summary>
    /// Update depends on these caches; until this is called, looks is null and the arrow stays
    /// hidden.
    /// </summary>
    public void RefreshLookAt()
    {
        looks = FindObjectsOfType(typeof(FaceCamera)) as FaceCamera[];

        if(bloom == null)
        {
            bloom = GameObject.Find("BloomAnimTrigger");
        }
        if (telescope == null)
        {
            telescope = GameObject.Find("TelescopeGoalTrigger");
        }
        if (telescope2 == null)
        {
            telescope2 = GameObject.Find("TelescopeGoalTrigger_TasKUI");
        }
        if (bloom != null)
        {
            bloom_parent = GameObject.Find("Bloom_parent");
        }

        findCameraLookAt = FindObjectOfType(typeof(CameraLookAt)) as CameraLookAt;
    }

	// Update is called once per frame
	void Update () 
    {
        if (!mActive)
        {
            return;
        }

        // The bloom parent is only targeted while the player is farther than minDistanceFromObject
        // from it.
        if (bloom != null && bloom.active && PlayerController.Instance != null)
        {
            lookAtObject = bloom_parent;

            float distance = Vector3.Distance(PlayerController.Instance.transform.position, lookAtObject.transform.position);
            if (minDistanceFromObject > distance)
            {
                lookAtObject = null;
            }
        }
        else if ((telescope != null && telescope.active) || (telescope2 != null && telescope2.active))
        {
            // The invisible-then-visible pair snaps alpha to 0 while keeping Update running.
            MakeInvisible();
            MakeVisible();
            lookAtObject = null;
        }
        else if (PlayerController.Instance != null)
        {
            if (looks != null && looks.Length > 0)
            {
                float min = float.PositiveInfinity;
                // The target ends up as the nearest enabled FaceCamera. It is cleared if that one
                // is within minDistanceFromObject or if any CameraLookAt exists.
                foreach (FaceCamera look in looks)
                {
                    if (look != null && look.enabled == true)
                    {
                        float dist = Vector3.Distance(PlayerController.Instance.gameObject.transform.position, look.gameObject.transform.position);
                        if (min > dist)
                        {
                            min = dist;

                            if (minDistanceFromObject < dist && findCameraLookAt == null)
                            {
                                lookAtObject = look.gameObject;
                            }
                            else
                            {
                                lookAtObject = null;
                            }
                        }
                    }
                }
            }
            else
            {
                MakeInvisible();
                MakeVisible();
                lookAtObject = null;
            }
        }


        if (mWasVisible == false && lookAtObject != null)
        {
            // Each frame adds deltaTime / 2, so a full fade takes about two seconds.
            mCurrentTime += Mathf.Clamp01(Time.deltaTime / mTotalTime);

            // lookat
            Vector3 vec = lookAtObject.transform.position;

            // Using the arrow's own height for the target keeps the rotation to yaw only.
            Quaternion q = Quaternion.LookRotation(new Vector3(vec.x, gameObject.transform.position.y, vec.z) - gameObject.transform.position, Vector3.up);
            gameObject.transform.rotation = q;


            // fading
            if (mAlfa >= 1.0f)
            {
                mWasVisible = true;
                mCurrentTime = 0;
                wasFadingIn = false;
            }
            else
            {
                mAlfa = Mathf.Lerp(0.0f, 1.0f, mCurrentTime);
                MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

                for (int i = 0; i < rends.Length; ++i)
                {
                    foreach (Material mat in rends[i].materials)
                    {
                        Color col = mat.color;
                        col = new Color(col.r, col.g, col.b, mAlfa);
                        mat.color = col;
                    }
                }

                wasFadingIn = true;
            }


        }
        else if (lookAtObject == null && mWasVisible == true)
        {
            mCurrentTime += Mathf.Clamp01(Time.deltaTime / mTotalTime);


            // fading
            if (mAlfa <= 0.0f)
            {
                mWasVisible = false;
                mCurrentTime = 0;
                wasFadingOut = false;
            }
            else
            {
                mAlfa = Mathf.Lerp(1.0f, 0.0f, mCurrentTime);
                MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

                for (int i = 0; i < rends.Length; ++i)
                {
                    foreach (Material mat in rends[i].materials)
                    {
                        Color col = mat.color;
                        col = new Color(col.r, col.g, col.b, mAlfa);
                        mat.color = col;
                    }
                }

                wasFadingOut = true;
            }
        }
        else if (wasFadingOut)
        {
            // Mirrors the time of an interrupted fade-out so the fade-in resumes at the same
            // alpha. Example: stopped at time 0.3 with alpha 0.7; the mirrored time 0.7 gives
            // Lerp(0, 1, 0.7) = 0.7.
            mCurrentTime = 1.0f - mCurrentTime;
            mWasVisible = false;
            wasFadingOut = false;
        }
        else if (wasFadingIn)
        {
            // The same mirroring for an interrupted fade-in, so the fade-out continues from the
            // current alpha.
            mCurrentTime = 1.0f - mCurrentTime;
            mWasVisible = true;
            wasFadingIn = false;
        }
        else if (lookAtObject != null)
        {
            //lookat
            Vector3 vec = lookAtObject.transform.position;


            Quaternion q = Quaternion.LookRotation(new Vector3(vec.x, gameObject.transform.position.y , vec.z) - gameObject.transform.position , Vector3.up);
            gameObject.transform.rotation = q;
        }
	}
}
