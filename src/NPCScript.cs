/*
 * Drives one target character in a throwing mini-game: Start registers its animation clips under
 * fixed names and records the spawn point, and Update then switches between a walking phase and an
 * idle, camera-facing phase on a timer. A collision with the Water layer takes it out of play,
 * plays the hit clip and fires its LDSimpleTrigger. Once no clip is playing, it requests a smoke
 * effect, and the callback hides every renderer. SetRandomly can be called before Start to set
 * phase lengths, scale the speed and pick a motion pattern.
 */
using UnityEngine;
public class NPCScript: MonoBehaviour {  
  public enum TypesOfMotions {Horizontal, Cyrcle, Vertical };
  public TypesOfMotions TypeOfMotion;
  public bool Win = false;
  public AnimationClip HitAnimation;
  public AnimationClip LooseGameAnimation;
  public AnimationClip[] IdleAnimations;
  public AnimationClip WalkAnimation;
  /// <summary>
  /// Clips are registered under these names plus an index for idles, so Play and IsPlaying must use
  /// the same strings.
  /// </summary>
  private string WinAnimationName = "win";
  private string HitAnimationName = "hit";
  private string walkAnimationName = "walk";
  private string idleAnimationName = "idle";
  
  public float walkSpeed = 1f;
  public float walkDistance = 1f;
  public int walkDirection = 1;
  
  private float walkAngle = 0f;
  /// <summary>
  /// Centre of the motion pattern; walk offsets from it rather than moving incrementally.
  /// </summary>
  private Vector3 initPosition;
  
  private float vulnerabilityTime = 5f;
  private float inVulnerabilityTime = 5f;
  private bool vulnerabiled = true;
  
  private float currentTime = 0f;
  
  public bool faded = false;
  
  public bool fadeOnHit = true;
  
  public bool isInGame = true;
  
  private void Start() {        
    // A random starting offset in the first phase keeps several targets from switching phase on
    // the same frame.
    currentTime = Random.Range(0f, vulnerabilityTime);
    isInGame = true;
    initPosition = transform.position;    
    
    GetComponent<Animation>().AddClip(HitAnimation, HitAnimationName);
    // The LooseGameAnimation clip is registered under the win name, and Update plays it when Win
    // is set.
    GetComponent<Animation>().AddClip(LooseGameAnimation, WinAnimationName);
    GetComponent<Animation>().AddClip(WalkAnimation, walkAnimationName);
    
    if (IdleAnimations.Length == 0) {
      Debug.LogWarning("No idle animations set up");
    }
    for (int i = 0; i < IdleAnimations.Length; i++) {
      GetComponent<Animation>().AddClip(IdleAnimations[i], idleAnimationName+i.ToString());
    }
    
    walk();
    LookAtCamera();
  }
  
  private void LookAtCamera() {
    Camera cam = MiniGameManager.Instance.FindMiniGameCamera();
    if (cam == null) {
      cam = Camera.main;
    }
    if (cam == null) {
      return;
    }
    
    Vector3 camPos = cam.transform.position;
    camPos.y = transform.position.y;
    float distance = Vector3.Distance(transform.position, camPos);
    Vector3 currentForwardSight = transform.position + transform.forward*distance;
    // Turns only part of the way toward the camera, a fraction scaled by frame time, so repeated
    // calls rotate smoothly rather than snapping; the camera point is flattened to this object's
    // height so it does not tilt.
    transform.LookAt(currentForwardSight + (camPos-currentForwardSight)*Time.deltaTime*4);
  }
  
  private void Update() {
    currentTime += Time.deltaTime;
    if (isInGame) {
      if (Win) {
        LookAtCamera();
        if (currentTime > 0f) {
          GetComponent<Animation>().Play(WinAnimationName);
          // A negative timer delays the next replay: the clip restarts once currentTime climbs
          // back above zero, 2 to 5 seconds later.
          currentTime = -2f-Random.Range(0f, 3f);
        }
      } else {
        // && binds tighter than ||, so each phase is compared with its own duration; the timer
        // restarts from zero on every toggle.
        if (vulnerabiled && currentTime > vulnerabilityTime || !vulnerabiled && currentTime > inVulnerabilityTime) {
          currentTime = 0f;
          vulnerabiled = !vulnerabiled;
        }
        
        // With walkSpeed at zero the vulnerable phase also falls through to idling.
        if (vulnerabiled && walkSpeed > 0f) {
          walk();
        }
        else {
          LookAtCamera();
          if (IdleAnimations.Length > 0) {
            bool anyPlaying = false;
            for (int i = 0; i < IdleAnimations.Length; i++) {
              if (GetComponent<Animation>().IsPlaying(idleAnimationName+i.ToString())) {
                anyPlaying = true;
                break;
              }
            }
            // A new random idle is chosen only when none is playing, so each clip runs to its end
            // first.
            if (!anyPlaying) {
              GetComponent<Animation>().Play(idleAnimationName+Random.Range(0, IdleAnimations.Length).ToString());
            }
          }
        }
      }
    } else {
      // faded is set only in SmokeLoaded, so this condition stays true until that callback
      // succeeds.
      if (!GetComponent<Animation>().isPlaying && !faded) {
        fade();
      }
    }
  }
  
  private void fade() {
    TeleportationSmoke.Instance.Display(gameObject.transform.position, SmokeLoaded);
  }
  
  private void SmokeLoaded(bool success) {
    if (success && fadeOnHit) {
      // GetComponentsInChildren includes this object's own Transform, so its own renderer is
      // hidden as well.
      Transform[] childs = transform.GetComponentsInChildren<Transform>();
      foreach (Transform t in childs) {
        if (t.GetComponent<Renderer>() != null) {
          t.GetComponent<Renderer>().enabled = false;
        }
      }
      faded = true;
    }
  }
  
  private void walk() {
    GetComponent<Animation>().Play(walkAnimationName);
    Vector3 newPos;
    
    float newAngle;
    if (walkDistance != 0) {
      // Angle step in degrees that moves walkSpeed units along a circle of radius walkDistance;
      // e.g. speed 1, distance 1, deltaTime 0.02 gives 360*0.02/6.283 ≈ 1.15 degrees per frame.
      newAngle = 360f*walkSpeed*Time.deltaTime/(walkDistance*2*Mathf.PI);
    } else {
      newAngle = 0.01f;
    }
    walkAngle += newAngle;
    if (TypeOfMotion == TypesOfMotions.Horizontal) {
      // walkAngle is kept in degrees, so it is divided by 57.3 before Mathf.Cos; walkDirection of
      // -1 reverses the travel.
      newPos = initPosition + Vector3.left*Mathf.Cos(walkAngle*walkDirection / 57.3f)*walkDistance;
    } else if (TypeOfMotion == TypesOfMotions.Cyrcle) {
      newPos = initPosition + (Vector3.left*Mathf.Cos(walkAngle*walkDirection / 57.3f)+
                               Vector3.forward*Mathf.Sin(walkAngle*walkDirection / 57.3f) )*walkDistance;
    } else {
      newPos = initPosition + Vector3.forward*Mathf.Sin(walkAngle*walkDirection / 57.3f)*walkDistance;
    }

    // Facing the new point before moving there turns the character along its path.
    transform.LookAt(newPos);
    transform.position = newPos;
    
    if (walkAngle > 360) {
      walkAngle = 0;
    }
  }
  
  private void OnCollisionEnter(Collision col) {
    if (col.transform.gameObject.layer == LayerMask.NameToLayer("Water")) {
      isInGame = false;
      CapsuleCollider collider = GetComponent<CapsuleCollider>();
      if (collider != null) {
        // Removing the capsule stops further collisions from re-running this handler.
        Object.Destroy(collider);
      } else {
        Debug.LogWarning("Cannot find CapsuleCollider");
      }
      LookAtCamera();
      GetComponent<Animation>().Play(HitAnimationName);
      LDSimpleTrigger trigger = GetComponent<LDSimpleTrigger>();
      if (trigger != null) {
        trigger.ForceStartScript(true);
      }
    }
  }
  
  internal void SetRandomly(float difficulty,
                            float vulnTime, 
                            float inVulnTime, 
                            float TargetSpeedREduce
                              ) {
    vulnerabilityTime = vulnTime;
    inVulnerabilityTime = inVulnTime;
    // Multiplies rather than assigns, so each call scales the current speed again.
    walkSpeed *= TargetSpeedREduce;
    
    TypeOfMotion = TypesOfMotions.Horizontal;
    // The later Cyrcle roll can overwrite Vertical; at difficulty 0.7 the odds are Cyrcle 50%,
    // Vertical 25%, Horizontal 25%.
    if (difficulty > 0.3f && Random.Range(0f, 1f) < 0.5f) {
      TypeOfMotion = TypesOfMotions.Vertical;
    }
    if (difficulty > 0.6f && Random.Range(0f, 1f) < 0.5f) {
      TypeOfMotion = TypesOfMotions.Cyrcle;
    }
    walkDirection = Random.Range(0f, 1f) < 0.5f? 1 : -1;
    
    currentTime = Random.Range(0f, vulnerabilityTime);
  }
}
