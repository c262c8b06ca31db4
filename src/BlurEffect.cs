using UnityEngine;

/// <summary>
/// Camera image effect that blurs what the camera sees: the image is halved, then passed through
/// the blur shader once per iteration with a sampling spread that grows each pass.
/// </summary>
public class BlurEffect : MonoBehaviour
{
	public int iterations = 3;
	public float blurSpread = 0.6f;

	private Material mMaterial;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (mMaterial == null)
		{
			mMaterial = new Material(Shader.Find("Hidden/BlurEffect"));
		}
		int width = source.width / 2;
		int height = source.height / 2;
		RenderTexture buffer = RenderTexture.GetTemporary(width, height, 0);
		mMaterial.SetFloat("_Spread", 0f);
		Graphics.Blit(source, buffer, mMaterial);
		for (int i = 0; i < iterations; ++i)
		{
			RenderTexture next = RenderTexture.GetTemporary(width, height, 0);
			mMaterial.SetFloat("_Spread", 0.5f + i * blurSpread);
			Graphics.Blit(buffer, next, mMaterial);
			RenderTexture.ReleaseTemporary(buffer);
			buffer = next;
		}
		mMaterial.SetFloat("_Spread", 0f);
		Graphics.Blit(buffer, destination, mMaterial);
		RenderTexture.ReleaseTemporary(buffer);
	}
}
