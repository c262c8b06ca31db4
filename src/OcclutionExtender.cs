using UnityEngine;

/// <summary>
/// Turns off the colliders and particle emitter objects under ParentObject while this renderer is
/// offscreen, and back on when it is visible.
/// </summary>
public class OcclutionExtender : MonoBehaviour
{
    // specify the object to parent from (defaults to 
    // immediate parent object)
    public GameObject ParentObject;


    // Private members
    Collider[] _colliders;
    ParticleEmitter[] _particleEmitters;


    // Use this for initialization
    void Awake()
    {
        // use the specified ParentObject value (if specified),
        // otherwise, find the parent transform and use its object
        if (ParentObject == null)
        {
            // With no ParentObject assigned, this object must have a parent.
            ParentObject = gameObject.transform.parent.gameObject;
        }

        // cache the Colliders
        _colliders = ParentObject.GetComponentsInChildren<Collider>();

        // cache the ParticleEmitters
        _particleEmitters = ParentObject.GetComponentsInChildren<ParticleEmitter>();

        // Everything starts off until the renderer is first seen.
        disableComponents();

    }


    void disableComponents()
    {
        foreach (Collider c in _colliders)
        {
            // Skips components destroyed since caching.
            if (c)
                c.enabled = false;
        }

        foreach (ParticleEmitter p in _particleEmitters)
        {
            if (p)
                p.gameObject.active = false;
        }
    }


    // offscreen
    void OnBecameInvisible()
    {
        disableComponents();

    }  // end OnBecameInvisible


    // onscreen
    void OnBecameVisible()
    {
        foreach (Collider c in _colliders)
        {
            if (c)
                c.enabled = true;
        }

        foreach (ParticleEmitter p in _particleEmitters)
        {
            if (p)
                p.gameObject.active = true;
        }

    }  // end OnBecameVisible
}
