/*
 * Draws a picture with its own UIRotationShader material, which it destroys together with the
 * widget.
 */
using System;
using UnityEngine;

internal class UIRotationAnimationPicture : UIPicture
{
	public Material UiShader = new Material(Shader.Find("UIRotationShader"));

	protected override void OnFillShader(int currentLayer, ref Material mat)
	{
		mat = this.UiShader;
	}

	protected override void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(this.UiShader);
		base.OnDestroy();
	}
}
