/*
 * Turns this object each frame to face CharacterCamera around the vertical axis only: the target
 * point takes the camera's x and z with this object's own height.
 */
using UnityEngine;

public class LookAtSimple : MonoBehaviour
{
    public Transform CharacterCamera;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (CharacterCamera != null)
        {
            Vector3 CamPos = CharacterCamera.transform.position;
            Quaternion TargetRotation = Quaternion.LookRotation(new Vector3(CamPos.x, gameObject.transform.position.y, CamPos.z) - gameObject.transform.position, Vector3.up);
            gameObject.transform.rotation = TargetRotation;
        }
    }
}
