/*
 * AI-driven cannon built on CannonControls that turns itself toward Player and fires when ready.
 * Each frame, unless Destroyed, it checks for a hit by speed and for height drift, then steps yaw
 * and barrel pitch by 0.5 degrees toward the player. It fires only when the yaw is aligned, the
 * player is within FireDistance, the reload time has passed and nothing lies in the line of fire.
 * It shares time, NPCfactor, barrel and Fire with the base class.
 */
using UnityEngine;

public class AICannonController : CannonControls {
    public GameObject Player;
    public float FireDistance;
    public int Skill;

    float mHeight;
    // Use this for initialization
    void Start () {
        // The starting height is the reference for checkHeight.
        mHeight = transform.position.y;
	}

    void checkHeight()
    {
        // A drift of more than 1 unit up or down counts as knocked over; the barrel gets its own
        // Rigidbody and falls free.
        if (Mathf.Abs(mHeight - transform.position.y) > 1)
        {
            Destroyed = true;
            barrel.gameObject.AddComponent<Rigidbody>();
        }
    }
    bool isTargetClose()
    {
        RaycastHit hit;
        Ray raycast = new Ray(barrel.position, fireDirection());
        // Any collider within 100 units along the firing line blocks the shot.
        if (Physics.Raycast(raycast, out hit, 100))
            return true;
        else
            return false;
    }
	// Update is called once per frame
	void Update () {
        if (Destroyed)
            return;
        checkHit();
        checkHeight();
        // Aim runs first on every frame, even during reload, so the cannon keeps turning; Fire
        // happens only if all the other tests also pass.
        if(Aim() && time + ReloadTime < Time.time && !isTargetClose())
        {
            time = Time.time;
            Fire();
        }
	}
    float getAngle()
    {
        float angle;
        Vector3 vector = (Player.transform.position - transform.position);
        vector = new Vector3(vector.x, 0, vector.z);
        // Mathf.Acos returns radians, and this converts them to degrees. Traced: a player along +x
        // gives 0, then -90, wrapped to 270, so the result is 90; a player along +z gives 90, then
        // 0, so the result is 360, which matches Unity's yaw convention.
        angle = Mathf.Acos(vector.x / vector.magnitude) * 57.3f;
        if (vector.z < 0)
            angle = 360 - angle;
        angle -= 90;
        for (; angle > 360; angle = angle - 360);
        for (; angle < 0; angle = angle + 360);
        angle = 360 - angle;
        return angle;
    }
    bool Aim()
    {
        float distance = Vector3.Distance(Player.transform.position, transform.position);
        float playerAngle = getAngle();
        Vector3 myAngle = transform.rotation.eulerAngles;
        float stepAngle = 0.5f;
        float rotation;
        bool isAngleOK = true;
        float angle;
        float otherside = playerAngle - myAngle.y;
        float reverOtherside = myAngle.y - playerAngle;
        // Both differences are wrapped into 0..360, and the smaller one picks the turn direction.
        // Example: playerAngle 10 and yaw 350 give 20 against 340, so the cannon turns +0.5.
        for (; otherside < 0; otherside += 360);
        for (; reverOtherside < 0; reverOtherside += 360);
        if (otherside < reverOtherside)
        {
            angle = otherside;
            rotation = stepAngle;
        }
        else
        {
            angle = reverOtherside;
            rotation = -stepAngle;
        }
        if (Mathf.Abs(angle) > stepAngle)
        {
            transform.rotation = Quaternion.Euler(myAngle.x, myAngle.y + rotation, myAngle.z);
            isAngleOK = false;
        }
        float playerHeight = Player.transform.position.y - transform.position.y;
        myAngle = barrel.transform.rotation.eulerAngles;
        // The target pitch rises with distance, for example 274 at 100 units, and drops 0.45 for
        // each unit the player stands above the cannon.
        angle = 270 + distance * 0.04f;
        if(playerHeight > 0)
            angle -= playerHeight*0.45f;
        if (Mathf.Abs(myAngle.x - angle) > stepAngle)
        {
            if (myAngle.x > angle)
                rotation = -stepAngle;
            else
                rotation = stepAngle;
            setUgol(rotation);
        }
        // This scales muzzle speed in Fire: with FireDistance 100 and distance 50 it is 0.11 +
        // 0.505 = 0.615.
        if (FireDistance > 0)
            NPCfactor = 0.11f + distance/ FireDistance*1.01f;
        else
            NPCfactor = 1;
        if (distance > FireDistance)
            return false;
        else
            return isAngleOK;
    }
}
