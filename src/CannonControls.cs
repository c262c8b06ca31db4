/*
 * Player-controlled cannon that also serves as the base of AICannonController. Start finds the
 * MiniGameCamera child under CannonPrefab, makes sure it has a BulletCamera and a SmoothFollow,
 * and sets the follow camera behind CameraTarget. Update handles, in order, the destroyed orbit
 * view, hit detection, arrow-key aiming, the fullscreen toggle and pushing back after the cannon
 * is displaced. It then uses Jump to alternate between firing, with the camera following the ball,
 * and returning the camera. LateUpdate lets the Control keys freeze or slow game time.
 */
using UnityEngine;

public class CannonControls : MonoBehaviour
{
    public GameObject bulletToLoad;
    public Transform barrel;
    public Transform CameraTarget;
    public float randomPower = 2;
    public float firepower = 100;
    public float ReloadTime = 10;
    /// <summary>
    /// This is the Time.time of the last shot, and firing waits until ReloadTime seconds have
    /// passed since it.
    /// </summary>
    protected float time;
    protected GameObject mCannonBall;
    /// <summary>
    /// This is the anchor position from the last still frame; displacement from it triggers the
    /// push-back in Update.
    /// </summary>
    private Vector3 mMovingPoint;
    private float mMovingSpeed = 0.15f;
    /// <summary>
    /// This multiplies muzzle speed in Fire; the player keeps 1, and AICannonController rewrites it
    /// in Aim.
    /// </summary>
    protected float NPCfactor = 1;
    /// <summary>
    /// canPressFireNow turns Jump into a single press, so holding the button acts once until it is
    /// released.
    /// </summary>
    private bool canPressFireNow = true;
    /// <summary>
    /// loaded alternates Jump between firing and returning the camera.
    /// </summary>
    private bool loaded = true;
    public bool Destroyed = false;

    BulletCamera cannonCam;
    SmoothFollow mainCam;

    void Start()
    {
        mMovingPoint = transform.position;
        time = Time.time;
        GameObject cannonCamObj = FindChild("CannonPrefab", "MiniGameCamera");
        cannonCam = cannonCamObj.GetComponent<BulletCamera>();
        if(null == cannonCam){
            cannonCam = cannonCamObj.AddComponent<BulletCamera>();
        }
        mainCam = cannonCamObj.GetComponent<SmoothFollow>();
        if (null == mainCam)
        {
            mainCam = cannonCamObj.AddComponent<SmoothFollow>();
        }
        mainCam.distance = 1.5f;
        mainCam.height = 0.8f;
        mainCam.heightDamping = 1;
        mainCam.rotationDamping = 1;
        mainCam.target = CameraTarget;
        mainCam.enabled = true;
    }

    /// <summary>
    /// FindChild searches only the direct children of the first object named parent and returns
    /// null when none matches.
    /// </summary>
    GameObject FindChild(string parent, string child)
    {
        Transform trans = GameObject.Find(parent).GetComponent<Transform>();
        foreach (Transform chTrans in trans)
        {
            if (chTrans.gameObject.name.Equals(child))
                return chTrans.gameObject;
        }
        return null;
    }
    void LateUpdate()
    {
        // Holding left Control freezes time and right Control slows it to 5%; releasing either one
        // restores normal speed.
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            Time.timeScale = 0;
        }
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            Time.timeScale = 0.05f;
        }
        if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl))
        {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// setUgol pitches the barrel by par degrees only if the resulting local x angle stays strictly
    /// between 270 and 360. Example: at 0, par 0.5 gives -0.5, wrapped to 359.5, so the barrel
    /// rotates; par -0.5 gives 0.5, so it does not. The return value is true only when the barrel
    /// rotated.
    /// </summary>
    protected bool setUgol(float par)
    {
        if (par == 0)
            return false;
        float curUgol = barrel.transform.localRotation.eulerAngles.x - par;
        if (curUgol <= 0)
        {
            curUgol += 360.0f;
        }
        if (270 < curUgol && curUgol < 360)
        {
            barrel.transform.Rotate(Vector3.left, par);
            return true;
        }
        else
            return false;
    }
    protected void checkHit()
    {
        // This needs a Rigidbody on the cannon; a speed above 5 marks it destroyed and detaches
        // the barrel physically.
        if (GetComponent<Rigidbody>().velocity.magnitude > 5)
        {
            Destroyed = true;
            barrel.gameObject.AddComponent<Rigidbody>();
        }
    }
    void Update()
    {
        if (Destroyed)
        {
            mainCam.enabled = false;
            cannonCam.enabled = false;
            MouseOrbit mo = Camera.main.gameObject.GetComponent<MouseOrbit>();
            if (mo)
            {
                // After destruction the scroll wheel zooms the orbit camera in steps of 3, kept
                // between 5 and 100.
                if (Input.GetAxis("Mouse ScrollWheel") > 0f)
                {
                    mo.distance = Mathf.Max(mo.distance - 3, 5);
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0f)
                {
                    mo.distance = Mathf.Min(mo.distance + 3, 100);
                }
            }
            return;
        }
        checkHit();
        // True only on the frame the hit is found: orbits the wreck and starts fireworks on every
        // "Cannon"-tagged object, which each need DRADEVOFireworks and AICannonController or this
        // throws.
        if(Destroyed)
        {
            MouseOrbit mo = Camera.main.gameObject.AddComponent<MouseOrbit>();
            mo.target = transform;
            mo.distance = cannonCam.distance;
            GameObject[] cannons = GameObject.FindGameObjectsWithTag("Cannon");
            foreach(GameObject cannon in cannons)
            {
                cannon.GetComponent<DRADEVOFireworks>().LaunchFireworks();
                cannon.GetComponent<AICannonController>().enabled = false;
            }

        }
        if (barrel != null)
        {
            if (Input.GetAxis("Horizontal") != 0)
            {
                // The axis value is applied directly in degrees per frame.
                transform.Rotate(Vector3.up, Input.GetAxis("Horizontal"));
            }
            if (Input.GetAxis("Vertical") != 0)
            {
                // The Vertical axis is negated before it goes to setUgol, which keeps pitch inside
                // its 270 to 360 band.
                setUgol(-Input.GetAxis("Vertical"));
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }
        // After a displacement of more than 0.1, the cannon steps back toward the anchor by 0.15
        // minus the vertical part of the step. A purely horizontal shove moves it back 0.15 each
        // frame. If the step would change height by 0.05 or more, the new position becomes the
        // anchor instead.
        if (Vector3.Distance(mMovingPoint, transform.position) > 0.1f)
        {
            Vector3 backVector = transform.position - mMovingPoint;
            backVector = Vector3.Normalize(backVector);
            Vector3 MovingPoint = transform.position - backVector * mMovingSpeed;
            float dist = Mathf.Abs(transform.position.y - MovingPoint.y);
            if (dist < mMovingSpeed / 3)
            {
                transform.position -= backVector * (mMovingSpeed - dist);
            }
            else
            {
                mMovingPoint = transform.position;
            }
            // Jump while displaced re-anchors the cannon and blocks firing until Jump is released.
            if (Input.GetButton("Jump"))
            {
                mMovingPoint = transform.position;
                canPressFireNow = false;
            }
            // Firing is skipped on any frame the cannon is still being pushed back.
            return;
        }
        mMovingPoint = transform.position;
        if (Input.GetButton("Jump"))
        {
            if (canPressFireNow)
            {
                canPressFireNow = false;
                // A press fires only when loaded and reloaded; otherwise, including during reload,
                // it returns to the follow camera and sets loaded.
                if (loaded && time + ReloadTime < Time.time)
                {
                    Fire();
                    time = Time.time;
                    mainCam.enabled = false;
                    cannonCam.enabled = true;
                    if (mCannonBall != null)
                    {
                        cannonCam.target = mCannonBall.transform;
                    }
                    loaded = false;
                }
                else
                {
                    mainCam.target = CameraTarget;
                    mainCam.enabled = true;
                    cannonCam.enabled = false;
                    loaded = true;
                }
            }
        }
        else
        {
            canPressFireNow = true;
        }

    }
    /// <summary>
    /// The firing line is the barrel's negative local up axis, which the AI raycast also uses.
    /// </summary>
    protected Vector3 fireDirection()
    {
        return -barrel.up;
    }
    protected void Fire()
    {
        if (bulletToLoad != null)
        {
            // The ball spawns 5 units out along the firing line.
            mCannonBall = Instantiate(bulletToLoad, barrel.position + fireDirection() * 5, barrel.rotation);
            if (mCannonBall != null)
            {
                // Each axis gets a random offset in -0.5..0.5 times randomPower. With randomPower
                // 2 and firepower 100 at NPCfactor 1, the speed is 100 plus up to 1 per axis.
                Vector3 randomness = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * randomPower;

                // Kinematic is cleared so the ball responds to the velocity set next.
                mCannonBall.GetComponent<Rigidbody>().isKinematic = false;
                mCannonBall.gameObject.GetComponent<Rigidbody>().velocity = fireDirection() * firepower * NPCfactor + randomness;
                mCannonBall.gameObject.GetComponent<Rigidbody>().angularVelocity = randomness * 5;
                // This calls FireExlode on components of this object and its children, such as
                // ShootBarrelExplosions.
                BroadcastMessage("FireExlode");
                // isFired is set last; BulletScript reacts to it on its next Update.
                mCannonBall.GetComponent<BulletScript>().isFired = true;
            }
        }
    }
}
