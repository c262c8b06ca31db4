/*
 * Sets the scene's ambient light from an "r,g,b" string of 0–255 values. For example, "255,128,0"
 * becomes (1, 0.502, 0).
 */
using System;
using UnityEngine;

public class AmbientLightController : MonoBehaviour
{
    public void ChangeAmbientLight(string colorStr)
    {
        string[] s = new string[1];
        s[0] = ",";
        string[] color = colorStr.Split(s, 3, StringSplitOptions.None);
        RenderSettings.ambientLight = new Color((float.Parse(color[0]) / 255), (float.Parse(color[1]) / 255), (float.Parse(color[2]) / 255));
    }
}
