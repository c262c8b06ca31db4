/*
 * Draws this picture's layer with its own material built from the "UIGlowShader" shader, replacing
 * the material passed in, and destroys that material immediately with the widget.
 */
using UnityEngine;

public class UIGlowAnimationPicture : UIPicture
{
   public Material UiShader = new Material(Shader.Find("UIGlowShader"));

   public UIGlowAnimationPicture()
   {
   }

   protected override void OnFillShader(int currentLayer, ref Material mat)
   {
       if (layer == currentLayer)
           mat = UiShader;
   }

   protected override void OnDestroy()
   {
       Object.DestroyImmediate(UiShader);
       base.OnDestroy();
   }
}
