/*
 * Removes this object, or its parent when destroyParent is set, together with every object in
 * destroyList. It does so either at once or after fading all their renderers to transparent over
 * fadeTime seconds. The fade switches each material to the Transparent/Diffuse shader, lowers its
 * alpha once per frame in a coroutine, and then destroys the objects. Calling EndScript or
 * disabling the component stops the fade and leaves the objects in place.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
[AddComponentMenu("Scripts/LD/LD Destroy")]
public class LDDestroy : LDScript
{
    public List<GameObject> destroyList = new List<GameObject>();

    public bool destroyParent = false;

    public float fadeTime = 1;

    protected Renderer[] mRenderers = null;

    protected Coroutine mFade = null;

    protected Shader mShader;

    public override void StartScript()
    {
        mShader = Shader.Find("Transparent/Diffuse");
        if (fadeTime <= 0)
        {
            if (destroyParent && transform.parent != null && transform.parent.gameObject != null)
            {
                UnityEngine.Object.Destroy(transform.parent.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            foreach (GameObject kid in destroyList)
            {
                UnityEngine.Object.Destroy(kid);
            }
            
        }
        else
        {
            // Own renderers come first, then each destroyList object's renderers are appended. For
            // example, 3 own and 2 from one object grow the array to 5, with the new ones copied
            // from index 3.
            mRenderers = GetComponentsInChildren<Renderer>();
            foreach (GameObject kid in destroyList)
            {
                Renderer[] kidRenderers = kid.GetComponentsInChildren<Renderer>();
                if (kidRenderers.Length > 0)
                {
                    System.Array.Resize(ref mRenderers, mRenderers.Length + kidRenderers.Length);
                    kidRenderers.CopyTo(mRenderers, mRenderers.Length - kidRenderers.Length);
                }
            }            
            mFade = StartCoroutine(FadeObject());
        }
    }

    public override void EndScript()
    {
        // Stops a running fade, so objects not yet destroyed remain.
        StopAllCoroutines();
        goToNextScript();
    }

    IEnumerator FadeObject()
    {
        float timeLeft = fadeTime;

        while (timeLeft > 0.0f)
        {
            if (mRenderers != null)
            {
                foreach (Renderer rend in mRenderers)
                {
                    if (rend != null && rend.materials != null)
                    {
                        foreach (Material mat in rend.materials)
                        {
            
                            if (!mat.shader.Equals(mShader))
                            {
                                mat.shader = mShader;
                            }

                            Color color = mat.color;
                            // Alpha is 1 minus the elapsed fraction: with fadeTime 2 and 0.5 s
                            // elapsed it is 0.75. The yield comes before the subtraction, so the
                            // first frame draws at full alpha.
                            color.a = Mathf.Lerp(1, 0, (fadeTime - timeLeft) / fadeTime);
                            mat.color = color;
                        }
                    }
                }
            }

            yield return 0;
            timeLeft -= Time.deltaTime;     
        }
        
        CleanupMaterials();
        mFade = null;

        // Destroying the parent also destroys this object, since it is a child.
        if (destroyParent && transform.parent != null && transform.parent.gameObject != null)
        {
            UnityEngine.Object.Destroy(transform.parent.gameObject);
        }
        else
        {    
            UnityEngine.Object.Destroy(gameObject);
        }
        foreach(GameObject gameObj in destroyList)
        {
            UnityEngine.Object.Destroy(gameObj);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (mFade != null)
        {
            StopAllCoroutines();
        }
    }
}
