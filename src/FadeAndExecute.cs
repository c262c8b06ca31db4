/*
 * Fades the materials of this object and its children toward transparent over a given time, or
 * back toward opaque, then calls a callback with a caller-supplied parameter. StartAction saves
 * each renderer's shared materials, records each material's color and shader, swaps in a
 * transparent shader and starts the fade coroutine. ReverseAction runs the same coroutine with
 * alpha rising. The reverse pass then puts back the saved material arrays and marked shaders, and
 * clears the entries so the next StartAction records them again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeAndExecute : MonoBehaviour {
    public delegate void DelayAndExecuteCallBack(object param);

    protected Coroutine mFade;
    protected Renderer[] mRenderers;
    protected Shader mShader;

    private List<Entry> mEntries = new List<Entry>();
    protected bool reverse;
    private Dictionary<Renderer, Material[]> origMaterials = new Dictionary<Renderer, Material[]>();

    private struct Entry {
        public Renderer ren;
        public Color color;
        public Shader shader;
        public Shader origShader;
        public Material mat;
        public bool shouldKeep;
    }
    public void StartAction(float fadeTime, object param, DelayAndExecuteCallBack callback) {
        reverse = false;
        mShader = Shader.Find("Transparent/Diffuse");
        mRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (var r in mRenderers) {
            origMaterials[r] = r.sharedMaterials;
        }
        // Entries are recorded once per fade-out, so a second StartAction before fading back in
        // reuses the materials and colors captured the first time.
        if (mEntries.Count == 0) {
            RecordEntries();
        }
        StartCoroutine(FadeObjectAndExecute(fadeTime, param, callback));
    }
    public void ReverseAction(float fadeTime, object param, DelayAndExecuteCallBack callback) {
        reverse = true;
        StartCoroutine(FadeObjectAndExecute(fadeTime, param, callback));
    }

    private IEnumerator FadeObjectAndExecute(float fadeTime, object param, DelayAndExecuteCallBack callback) {
        float timeLeft = fadeTime;
        // The direction is copied into a local, so a later call that flips the field does not
        // change a fade that is already running.
        bool rev = reverse;
        while (timeLeft > 0f) {
            foreach (var ent in mEntries) {
                Color c = ent.color;
                if (rev) {
                    // Progress is elapsed over total time. With fadeTime 2 and timeLeft 0.5 it is
                    // 0.75, giving alpha 0.75 here and 0.25 when fading out.
                    c.a = Mathf.Lerp(0f, 1f, (fadeTime - timeLeft) / fadeTime);
                } else {
                    c.a = Mathf.Lerp(1f, 0f, (fadeTime - timeLeft) / fadeTime);
                }
                if (ent.mat != null)
                    ent.mat.color = c;
            }
            yield return null;
            timeLeft -= Time.deltaTime;
        }
        // The callback runs before a reverse pass restores materials.
        if (callback != null)
            callback(param);
        if (rev) {

            foreach (var r in mRenderers) {
                if (origMaterials.ContainsKey(r))
                    r.materials = origMaterials[r];
            }
            foreach (var ent in mEntries) {
                Debug.Log(ent.mat.name + " " + ent.shouldKeep);
                if (ent.shouldKeep)
                    ent.mat.shader = ent.origShader;

            }
            mEntries = new List<Entry>();
        }
    }

    void RecordEntries() {
        foreach (var r in mRenderers) {
            if (r.materials != null) {
                foreach (var mt in r.materials) {
                    Debug.Log(mt.name);
                    Entry e;
                    e = new Entry();
                    e.ren = r;
                    e.mat = mt;
                    // Entries whose material name contains this marker get their original shader
                    // back in the reverse pass.
                    if (mt.name.Contains("(Instance)")) {
                        e.shouldKeep = true;
                    }
                    e.color = mt.color;
                    e.origShader = mt.shader;
                    e.shader = mShader;
                    mEntries.Add(e);
                    // The shader is swapped only after the original is stored in the entry.
                    mt.shader = mShader;
                }
            }
        }
    }
}
