/*
 * Keeps a consumable's animation running and applies a requested render layer. A value assigned to
 * layer is copied onto the GameObject of every child Renderer, inactive ones included, at the next
 * Update, and then cleared. Whenever the Animation component is idle, it replays the run clip from
 * the parent's CharacterAnimations and logs a missing clip only once.
 */
using UnityEngine;

public class ConsumableAnimations : MonoBehaviour
{
  bool mErrorLogged = false;
  private int? mLayer = null;

  public int layer
  {
    get { return (int)mLayer; }
    set { mLayer = value; }
  }

  private void Update()
  {
    if (mLayer != null)
    {
      Renderer[] Renderers  = gameObject.GetComponentsInChildren<Renderer>(true);
      foreach (Renderer render in Renderers)
      {
        render.gameObject.layer = (int)mLayer;
      }
      mLayer = null;
    }
    if (!gameObject.GetComponent<Animation>().isPlaying)
    {
      CharacterAnimations characterAnimations = transform.parent.GetComponent<CharacterAnimations>();
      if (characterAnimations != null && characterAnimations.run != null)
      {
        gameObject.GetComponent<Animation>().Play(characterAnimations.run.name);
      }
      else if (!mErrorLogged)
      {
        Debugger.LogError("Error: Character animations script doesn't have a run animation.");
        mErrorLogged = true;
      }
    }
  }
}
