/*
 * Each late update, rotates this object with iTween toward y -89.9 degrees when the aim point lies
 * to its right, and toward 89.9 otherwise.
 */
using UnityEngine;

public class LookAtCrosshair : MonoBehaviour {
    // Use this for initialization
    void Start()
    {

    }
	
    int getAimingDirectionX()
    {
        // Equal x counts as the right side and returns 1.
        if ((transform.position - PlayerAim.aimed_position).x > 0)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

	// Update is called once per frame
	void LateUpdate () {
        if (getAimingDirectionX() == 1)
        {
            iTween.RotateUpdate(this.gameObject, new Vector3(0, -89.9f, 0), 1);
        }
        else
        {
            iTween.RotateUpdate(this.gameObject, new Vector3(0, 89.9f, 0), 1);
        }
	}
}
