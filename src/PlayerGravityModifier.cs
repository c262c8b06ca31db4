/*
 * While the player is inside this trigger, the PlayerController's onJump hook points to
 * PlayerJump, which sets a target height mJumpHight above the current one. Update then pushes the
 * rigidbody up and along its horizontal facing each frame until that height is reached, but only
 * while the player is not grounded.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Player Gravity Modifier")]
public class PlayerGravityModifier : MonoBehaviour
{
    public float mJumpHight = 1.0f;
    public float mJumpSpeed = 10.0f;

    private CameraController cCam;
    private GameObject player;
    private Camera currentCamera;
    private PlayerController pCont;
    private float mPlayerY = 0, mJumpY = 0;
    private bool pJump = false,onGround = false;
    private float upForce = 100f;

    // Use this for initialization
    void Start()
    {
        player = PlayerController.Instance.gameObject;
        currentCamera = Camera.main;
        if (player) { pCont = player.GetComponent<PlayerController>(); }
        if (currentCamera) { cCam = currentCamera.GetComponent<CameraController>(); }
    }

    void OnTriggerStay(Collider collider)
    {
        // The player is matched by transform name, not by reference.
        if (pCont != null && collider.transform.name == pCont.transform.name)
        {
            pCont.onJump = PlayerJump;
            onGround = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (pCont != null && collider.transform.name == pCont.transform.name && collider.transform.name != null)
        {
            pCont.onJump = null;
            onGround = false;
        }
    }

    void Update()
    {
        if (cCam != null && pCont != null && pJump == true && onGround == false) { 
            Vector3 playerDir = pCont.rotation * Vector3.forward;
            playerDir.y = 0.0f;
            playerDir.Normalize();
            // Facing (0.6,0,0.8) becomes (0.6,1,0.8), so the force is (60,100,80); at deltaTime
            // 0.02 and mJumpSpeed 10 the push is (12,20,16).
            playerDir.y = 1.0f; //Up force applied to the player.
            Vector3 force = playerDir * upForce;

            if (mPlayerY < mJumpY)
            {
                // The height is sampled before pushing, so the stop check uses the position from
                // before this frame's force.
                mPlayerY = pCont.position.y;
                pCont.GetComponent<Rigidbody>().AddForce(force * Time.deltaTime * mJumpSpeed);
            }

            else
            {
                pJump = false;
            }
        }

        if (pCont.isGrounded)
        {
            onGround = true;
        }
        if (!pCont.isGrounded)
        {
            onGround = false;
        }
    }

    void PlayerJump()
    {
        pJump = true;
        mPlayerY = pCont.position.y;
        mJumpY = mPlayerY + mJumpHight;
    }
}
