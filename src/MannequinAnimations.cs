/*
 * Drives a mannequin's Animation component and applies a pending render layer to all of its child
 * renderers. Whenever no clip is playing, Update falls back to the first idle animation from the
 * parent's CharacterAnimations.
 */
using UnityEngine;

public class MannequinAnimations : MonoBehaviour
{
    private int? mLayer;

    /// <summary>
    /// Reading this property throws InvalidOperationException when no layer is pending, including
    /// after Update has applied it.
    /// </summary>
    public int layer
    {
        get { return mLayer.Value; }

        set{ mLayer = value; }
    }

    public void PlayAnimation(string animName)
    {
        if(GetComponent<Animation>().GetClip(animName) != null)
        {
            StartAnim(animName);
        }
    }

    private void StartAnim(string animName)
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play(animName);
    }

    void Update()
    {
        if(mLayer != null)
        {
            // Passing true includes inactive children, so hidden renderers also get the layer;
            // clearing mLayer afterwards makes this happen once per set.
            foreach(Renderer oRenderer in gameObject.GetComponentsInChildren<Renderer>(true))
            {
                oRenderer.gameObject.layer = mLayer.Value;
            }

            mLayer = null;
        }

        // Requires a parent transform; if no idle is available, the error is logged on every frame
        // while nothing is playing.
        if (!GetComponent<Animation>().isPlaying)
        {
            CharacterAnimations animations = transform.parent.GetComponent<CharacterAnimations>();
            if (animations == null || animations.idles == null || animations.idles.Length == 0)
            {
                Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");
            }
            else
            {
                GetComponent<Animation>().Play(animations.idles[0].name);
            }
        }
    }
}
