using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    bool die;
    float whenToDie;
    public float destroyTimer = 5;

    // Use this for initialization
    void Start()
    {
        die = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (die)
            if (Time.time >= whenToDie)
            {
                Object.Destroy(gameObject);
            }
    }
    /// <summary>
    /// Destroys the object destroyTimer seconds of scaled game time from now; calling again
    /// restarts the countdown, and a pause stops it.
    /// </summary>
    public void Die()
    {
        die = true;
        whenToDie = destroyTimer + Time.time;
    }
}
