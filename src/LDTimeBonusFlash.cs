/*
 * Shows a renderer while the script is active and, each frame, turns it to face along the line
 * from the camera and drifts it by fly per second. EndScript hides it and stops the motion.
 */
using UnityEngine;

public class LDTimeBonusFlash : LDScript
{
    public Renderer textMesh;
    private CarCamera carCamera;

    /// <summary>
    /// A world-space velocity; the default raises the text one unit per second.
    /// </summary>
    public Vector3 fly = Vector3.up * 1;
    private bool activeNow;

    void Start()
    {
        
    }

    void Update()
    {
        if (activeNow)
        {
            // The CarCamera is looked up on the first active frame and cached for later frames.
            carCamera = carCamera ?? (CarCamera) FindObjectOfType(typeof (CarCamera));

            textMesh.transform.rotation = Quaternion.LookRotation(textMesh.transform.position - carCamera.transform.position, Vector3.up);
            textMesh.transform.position += Time.deltaTime*fly;
        }
    }

    public override void StartScript()
    {
        textMesh.enabled = true;
        activeNow = true;
    }

    public override void EndScript()
    {
        activeNow = false;
        textMesh.enabled = false;
    }
}
