/*
 * Moves a thrown projectile along a copied list of points, spending each frame's travel distance
 * across as many points as it covers. Physics components are added only after 30% of the path, so
 * until then the projectile is moved purely by this script. A collision or reaching the path's end
 * decrements the owner's projectilesInAir count, and a shield result loads a particle asset
 * asynchronously before deactivating the projectile. Throw must be called, and parentScript set,
 * before Update does anything.
 */
using System.Collections.Generic;

using UnityEngine;

public class ProjectileScript: MonoBehaviour {
  internal ThrowingGameScript parentScript;
  
  private List<Vector3> trace;
  public bool isFly {get {return inFly;}}
  private bool inFly = false;
  private float dist = 0;
  private float step = 0;
  private bool collided = false;
  
  public float ColliderRadius = 0.2f;
  
  private Rigidbody rb {get {return GetComponent<Rigidbody>();}}
  
  private float projectileSpeed = 10f;
  private int traceIndex = 0;
  public void Throw(List<Vector3> flyTrace, float flySpeed) {
    // Copies the list so later changes by the caller do not alter the flight; the path needs at
    // least two points, since the first frame reads trace[1].
    trace = new List<Vector3>(flyTrace);
    projectileSpeed = flySpeed;
    inFly = true;
    // -1 tells Update to place the projectile at the first point on its next frame.
    traceIndex = -1;
  }
  
  private void Start() {
  }
  
  private void Update() {
    if (inFly) {
      // With a 20-point trace, the Rigidbody and SphereCollider are added once traceIndex passes
      // 6; gravity is off, so the path alone shapes the flight.
      if (rb == null && traceIndex > trace.Count*0.3f) {
        gameObject.AddComponent<Rigidbody>();
        if (rb != null) {
          rb.isKinematic = false;
          rb.useGravity = false;
          rb.mass = 1f;
          rb.drag = 3f;
          rb.angularDrag = 1f;
        } else {
          Debug.LogError("Cannot add RigidBody for "+name);
        }
        
        SphereCollider collider = gameObject.AddComponent<SphereCollider>();
        if (collider != null) {
          collider.radius = ColliderRadius;
        } else {
          Debug.LogError("Cannot add SphereCollider for "+name);
        }
      }
          
      if (traceIndex == -1) {
        transform.position = trace[0];
        traceIndex = 1;
      }
      // Speed falls linearly toward the end, by up to 20%: speed 10, deltaTime 0.02 and index 10
      // of 20 give a step of 0.2*0.9 = 0.18.
      step = projectileSpeed * Time.deltaTime * (1-0.2f*traceIndex/trace.Count);
      // Snaps to each point the step reaches and carries the remainder forward, so large frames do
      // not overshoot corners.
      do {
        dist = Vector3.Distance(transform.position, trace[traceIndex]);
        if (step >= dist) {
          transform.position = trace[traceIndex];
          step -= dist;
          traceIndex++;
          if (traceIndex >= trace.Count) {
            inFly = false;
            // Reaching the end of the path without a collision is handled like a shield hit.
            if (!collided) {
              parentScript.projectilesInAir--;
              if (parentScript.projectilesInAir < 0) {
                Debug.Log("DOUBLE KILL! Or something went wrong");
                parentScript.projectilesInAir = 0;
              }
              ShieldCollision();
            }
          } else {
            dist = Vector3.Distance(transform.position, trace[traceIndex]);
          }          
        }
      } while (dist <= step && inFly);
      if (inFly) {
        transform.position += (trace[traceIndex]-transform.position).normalized * step;
        // Spin is a fixed amount of degrees per frame on each axis, set by the speed value.
        transform.rotation *= Quaternion.Euler(projectileSpeed, projectileSpeed, projectileSpeed); 
      }
    }
  }
  
  private void OnCollisionEnter(Collision col) {
    collided = true;
    if (rb != null) {
      rb.isKinematic = true;
    }
    if (gameObject.GetComponent<Renderer>() != null) {
      gameObject.GetComponent<Renderer>().enabled = false;
    }
    MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    foreach (MeshRenderer r in renderers) {
      r.enabled = false;
    }
    
    // Hits on the NPC layer only hide and stop the projectile; they do not change the counter or
    // run any effect.
    if (col.transform.gameObject.layer != LayerMask.NameToLayer("NPC")) {
      // A shield is recognised by its name prefix on the hit object or on its direct parent.
      if (col.gameObject.name.StartsWith("Shield")
          || (col.gameObject.transform.parent != null && col.gameObject.transform.parent.gameObject.name.StartsWith("Shield"))
          ) {
        ShieldCollision();
      } else {
        LDSimpleTrigger trigger = GetComponent<LDSimpleTrigger>();
        if (trigger != null) {
          trigger.ForceStartScript(true);
        } else {
          Debug.LogWarning("Missing LDSimpleTrigger for hit");
        }
      }
      
      parentScript.projectilesInAir--;
      if (parentScript.projectilesInAir < 0) {
        Debug.Log("DOUBLE KILL! Or something went wrong");
        parentScript.projectilesInAir = 0;
      }
      if (GetComponent<Collider>()) {
        // Turning the collider into a trigger stops further physical contacts from moving it.
        GetComponent<Collider>().isTrigger = true;
      }
    }
  }
  
  private void ShieldCollision() {
    parentScript.PlayNixClip("SFX_micro_game_throwing_force_field_hit", false);
    DownloadManager.LoadAsset("nixShieldExplode.unity3d", OnParticlesLoaded, typeof(GameObject));
  }
  
  private void OnParticlesLoaded(string path, object obj, object param) {
    GameObject ParticlesObj = obj as GameObject;
    if (ParticlesObj != null) {
      GameObject particles = GameObject.Instantiate(ParticlesObj, Vector3.zero, Quaternion.identity);
      particles.transform.parent = transform.parent;
      particles.transform.localPosition = transform.localPosition;
    } else {
      Debug.LogError("Particle effects game object is null!");
    }
    // Deactivates the whole hierarchy whether or not the asset loaded.
    gameObject.SetActiveRecursively(false);
  }
}
