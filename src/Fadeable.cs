/*
 * Fades every child renderer outside the player toward a reduced alpha while StartFading keeps
 * being called, then restores the original shared materials. StartFading subscribes DoUpdate to
 * "FrameUpdate". DoUpdate switches materials to a transparent shader on first use and resets its
 * target to full alpha each frame, so the fade holds only while callers repeat StartFading. Once
 * back at full alpha, it waits for any LODScript fade to end, puts back the materials saved in
 * Start and unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Fadeable : MonoBehaviour
{
	bool mActive = false;
	bool mMaterialRestored = true;
	float mAlpha = 1f;
	float mTargetAlpha = 1f;
	float mStartTime;

	Renderer[] mRenderers;
	LODScript lodScript;

	List<Entry> mEntries = new List<Entry>();
	
	struct Entry
	{
		public Renderer ren;
		public Color color;
		public Shader shader;
		public Material mat;
	}

	static Shader replacementShader = null;

	public float targetAlpha = 0.2f;
	public float fadeDuration = 2f;

	Dictionary<Renderer, Material[]> origMaterials = new Dictionary<Renderer, Material[]>();
	
	void OnDestroy ()
	{
		NotificationService<float>.RemoveListener ("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
		mRenderers = null;
		origMaterials = null;
		lodScript = null;
		mEntries.Clear ();
	}
	// Call this function to start the transition
	public void StartFading ()
	{
		// A target this close to 1 would give no visible fade, so nothing starts.
		if (targetAlpha > 0.99f) {
			return;
		}
		mTargetAlpha = targetAlpha;

		if (!mActive)
		{
			if (replacementShader == null) {
				replacementShader = Shader.Find ("Transparent/Diffuse");
			}

			// The start time is set only when idle, so repeated calls during a fade do not restart
			// its timing.
			mStartTime = Time.time;
			NotificationService<float>.AddListener ("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
			mActive = true;
		}
	}

	void Start ()
	{
		lodScript = GetComponentInChildren<LODScript>();
		mRenderers = GetComponentsInChildren<Renderer> (true/*includeInactive*/);

		foreach (Renderer r in mRenderers) {
			if (PlayerController.Instance != null /* don't save material if get PC hidden  -- should be tied to which building is hid instead of PC  */ 
			    && r.transform.IsChildOf (PlayerController.Instance.transform)) {
				continue;
			}
			origMaterials [r] = r.sharedMaterials;
		}
	}
	
	void DoUpdate (float tm)
	{
		try
		{	
			if (mActive)
			{
				// Example: with fadeDuration 2 and 1 second elapsed, delta is 0.5, and an alpha
				// moving from 1 toward 0.2 becomes 0.6.
				float delta = (fadeDuration > 0.0f) ? Mathf.Clamp01((Time.time - mStartTime) / fadeDuration) : 1.0f;
				mAlpha = Mathf.Lerp(mAlpha, mTargetAlpha, delta);
				mActive = (mTargetAlpha < 1f || delta < 1f);
	
				// Access all renderers 
				if (mEntries.Count == 0) RecordEntries();
	
				// Handle all renderers
				if (mEntries.Count == 0)
				{
					Debugger.LogError(name + " has no renderers, yet has a Fadeable script attached?");
					Destroy(this);
				}
				else
				{
					// Handle all renderers
					foreach (Entry ent in mEntries)
					{
						Color c = ent.color;
						// Alpha 0 maps to a fifth of the material's recorded alpha and alpha 1 to
						// all of it; at 0.6 an opaque color gets 0.68.
						c.a = Mathf.Lerp(c.a * 0.2f, c.a, mAlpha);
	
						if (ent.mat != null) ent.mat.color = c;
					}
						
					// Forget the recorded entries if the transition is finished
					if (!mActive) Restore();
	
					// Default to the target alpha
					mTargetAlpha = 1f;
				}
				mMaterialRestored = false;
			}
			else if (!mMaterialRestored)
			{
				RestoreMaterials();
			}
		}
		catch (Exception) {
			NotificationService<float>.RemoveListener ("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
		}
	}

	/// <summary>
	/// Makes sure the materials get restored.
	/// </summary>

	void RestoreMaterials ()
	{
		if (lodScript == null || !lodScript.isFading)
		{
			List<Material[]> toBeDestroyed = new List<Material[]>();

			foreach (Renderer r in mRenderers)
			{
				if (origMaterials.ContainsKey(r))
				{
					// Reading materials returns this renderer's own instances, which are destroyed
					// after the saved shared materials are put back.
					toBeDestroyed.Add(r.materials);
					r.materials = origMaterials[r];
				}
			}
			foreach (Material[] ms in toBeDestroyed) {
				for (int i=0; i<ms.Length; i++)
					DestroyImmediate(ms[i], true);
			}
			mMaterialRestored = true;
			NotificationService<float>.RemoveListener ("FrameUpdate", new CallbackDelegate<float>(DoUpdate));
		}
	}

	void RecordEntries ()
	{
		foreach (Renderer ren in mRenderers)
		{
			// Renderers under the player are skipped here, as in Start, so their materials are
			// neither faded nor swapped.
			if (PlayerController.Instance != null && ren.transform.IsChildOf(PlayerController.Instance.transform))
			{
				continue;
			}
			if (ren.materials != null)
			{
				foreach (Material mat in ren.materials)
				{
					mat.shader = replacementShader;

					Entry ent;
					ent.ren = ren;
					ent.mat = mat;
					ent.color = mat.color;
					ent.shader = mat.shader;
					mEntries.Add(ent);
				}
			}
		}
	}

	void Restore ()
	{
		mEntries.Clear ();
	}
}
