/*
 * Sets the "_RimColor" shader property on every material of every skinned mesh under the first
 * Animation in this object's hierarchy, and does nothing when there is no Animation.
 */
using UnityEngine;

public class RimSpecAdjuster : MonoBehaviour {

    public void SetRimColor(Color color)
    {
        Animation anime = this.gameObject.GetComponentInChildren<Animation>();
        if (anime == null)
        {
            return;
        }

        SkinnedMeshRenderer[] renderers = anime.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach( SkinnedMeshRenderer r in renderers ) {
            foreach(Material m in r.materials) {
                m.SetColor("_RimColor", color);
            }
        }
    }
	
}
