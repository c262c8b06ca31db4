using UnityEngine;

public class ShootBarrelExplosions : MonoBehaviour{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Receiver for the FireExlode message that CannonControls.Fire broadcasts.
    /// </summary>
    public void FireExlode()
    {
    }
}
