using UnityEngine;
//Script is applied to each of the items that should be rotated, in this case the cogs.
[AddComponentMenu("Scripts/Misc/RotateObject")]
public class RotateObject : MonoBehaviour {

    public Vector3 rotationSpeeds = new Vector3(20, 20, 20);

//Contains our Rotate Function.
    void Update(){

        if(transform.parent != null)
        {
            // Rotates the parent, not this object. The angle is absolute from Time.time with
            // speeds scaled by π: x = 20 gives about 62.8 degrees per second.
            transform.parent.rotation = Quaternion.Euler(Time.time * Mathf.PI * rotationSpeeds.x, Time.time * Mathf.PI * rotationSpeeds.y, Time.time * Mathf.PI * rotationSpeeds.z);
        }
    }
}
