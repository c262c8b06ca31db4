/*
 * Switches every child renderer's material to the Gradient Test shader with uvthreshold set to 1.
 * Each GUI pass then pushes the slider value (0 to 1, starting at 0) to all child renderers.
 */
using UnityEngine;

internal class TransparentTest : MonoBehaviour {
    private float threshold = 0;
	private Shader getShader;

    void Start()
    {
        getShader = Shader.Find("Gradient Test");
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in renderers)
        {
            rend.material.shader = getShader;
            rend.material.SetFloat("uvthreshold", 1);
        }
    }

    private void OnGUI()
    {
        threshold = GUI.HorizontalSlider(new Rect(25, 25, 100, 30), threshold, 0f, 1f);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in renderers)
        {
            rend.material.SetFloat("uvthreshold", threshold);
        }

    }
}
