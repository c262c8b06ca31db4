using UnityEngine;

public class RenderToTextureCamera : MonoBehaviour {
	
	// Creates a material we will use to apply an alpha to the camera
	private Material mat;
	
	// Unity automatically finds this function if it is present on a camera.
	// We can use it to apply some effects to a Rendered Texture.
	// Source will be what the camera sees
	// Destination is where the result of the render goes
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		
		// If we don't have a material already we will create one that uses our
		// custom shader
		if(mat == null)
			mat = new Material(Shader.Find("SnapShot Shader"));
		
		// Set the source as the _MainTex in our shader, this is the current state
		// of the render.
		mat.SetTexture("_MainTex", source);
		
		// Call blit to copy data on the GPU from Source to Destination
		// Instead of blitting to the camera, we are only copying it to the target
		// texture for this camera.
		Graphics.Blit (source, GetComponent<Camera>().targetTexture, mat);
	}
}
