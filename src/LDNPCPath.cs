using UnityEngine;
using System.Collections.Generic;

// Content specified base for a path
// - A path is made primarily of game objects to define waypoints and the character that will follow them
// - The path also has a list of animations and another list of phrases (used for tooltips and speech)
[AddComponentMenu("Scripts/NPC/NPC Path")]
public class LDNPCPath : MonoBehaviour {

    /// <summary>
    /// Waypoints in order; Times, Animations and Emotes are separate lists that the shown code does
    /// not keep the same length.
    /// </summary>
    public List<GameObject> PathPoints = new List<GameObject>();
    public List<float> Times = new List<float>();
    public List<string> Animations = new List<string>();
    public List<string> Emotes = new List<string>();
}
