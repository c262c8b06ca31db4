/*
 * Fades all child renderers' material alpha toward alpha over fadeTime seconds after each change.
 */
using UnityEngine;


public class NeighborSwapArrowScript : MonoBehaviour {

    public int n0 = -1;
    public int n1 = -1;
    public float fadeTime = 0.2f;

    private float _alpha;
    public float alpha {
        get {
            return _alpha;
        }
        // A change records the old value and the start time, restarting the fade from the previous
        // target.
        set {
            if (_alpha != value) {
                prevAlpha = _alpha;
                fadeStarted = Time.time;
                _alpha = value;
            }
        }
    }

    private float prevAlpha;
    private float fadeStarted;
    private Renderer[] renderers;

    // Use this for initialization
    void Start () {
        renderers = GetComponentsInChildren<Renderer>();
    }
    
    // Update is called once per frame
    void Update () {
        // Lerp clamps, so the fade holds at the target after fadeTime. For example, 0.1 s into a
        // change from 0 to 1 with fadeTime 0.2, the alpha is 0.5.
        float amount = (Time.time - fadeStarted) / fadeTime;
        foreach (Renderer r in renderers) {
            Material m = r.material;
            Color c = m.color;
            c.a = Mathf.Lerp(prevAlpha, alpha, amount);
            m.color = c;
        }
    }
}
