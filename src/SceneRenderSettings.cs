using UnityEngine;

/// <summary>
/// The fog and ambient light of a scene, set on its camera: UseSettings applies them (keeping what
/// was set before) and RevertSettings puts the earlier ones back.
/// </summary>
public class SceneRenderSettings : MonoBehaviour
{
	public bool fog;
	public Color fogColor;
	public float fogDensity;
	public Color ambientLight;

	private bool mSaved;
	private bool mPrevFog;
	private Color mPrevFogColor;
	private float mPrevFogDensity;
	private Color mPrevAmbientLight;

	public void UseSettings()
	{
		if (!mSaved)
		{
			mPrevFog = RenderSettings.fog;
			mPrevFogColor = RenderSettings.fogColor;
			mPrevFogDensity = RenderSettings.fogDensity;
			mPrevAmbientLight = RenderSettings.ambientLight;
			mSaved = true;
		}

		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.ambientLight = ambientLight;
	}

	public void RevertSettings()
	{
		if (!mSaved) return;

		RenderSettings.fog = mPrevFog;
		RenderSettings.fogColor = mPrevFogColor;
		RenderSettings.fogDensity = mPrevFogDensity;
		RenderSettings.ambientLight = mPrevAmbientLight;
		mSaved = false;
	}
}
