/*
 * Sub-picture that fills with its own UIAlphaShader material on every layer, and destroys that
 * material on destroy.
 */
using UnityEngine;
using static UnityEngine.Object;

class UIBlendSubPicture : UISubPicture
{
	public Material UiShader = new Material(Shader.Find("UIAlphaShader"));
	
	protected override void OnFillShader (int currentLayer, ref Material mat)
	{
		mat = UiShader;
	}
	
	protected override void OnDestroy ()
	{
		DestroyImmediate(UiShader);
		base.OnDestroy ();
	}
}
