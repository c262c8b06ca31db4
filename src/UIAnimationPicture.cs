/*
 * Draws a picture with its own UIFadeShader material on its layer, and destroys that material with
 * the widget.
 */
using UnityEngine;

public class UIAnimationPicture : UIPicture
{
	public Material UiShader = new Material(Shader.Find("UIFadeShader"));

	protected override void OnFillShader (int currentLayer, ref Material mat)
	{
		if (layer == currentLayer)
		{
			mat = UiShader;
		}
	}
	protected override void OnDestroy ()
	{
		DestroyImmediate(UiShader);
		base.OnDestroy ();
	}

}
