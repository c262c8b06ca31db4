using UnityEngine;

public class WaterInteractionsCar : MonoBehaviour {
    public GameObject WaterEffect;
    public ParticleEmitter[] ParticleEmitters;
    public Vector3 yOffset;
    public Vector3 EmitterOffset;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update () {

        // The ray starts at the car plus yOffset and looks 10 units straight down; when nothing is
        // hit the emitters keep their last state.
        RaycastHit hit = new RaycastHit();

        // Check for collision with terrain
        if (Physics.Raycast(transform.position + yOffset, -Vector3.up, out hit, 10))
        {
            ParticleEmitters = WaterEffect.GetComponentsInChildren<ParticleEmitter>();

        //Change emitter transform and emission bool.
        foreach (ParticleEmitter par in ParticleEmitters)
        {
            // Any hit that is not tagged "water" switches emission off, so splashes stop as soon
            // as the car leaves the water.
            if (hit.collider.tag == "water")
            {
                WaterEffect.transform.position = hit.point + EmitterOffset;
                par.emit = true;
            }
            else
            {
                par.emit = false;
            }
        }

    }

    
}
}
