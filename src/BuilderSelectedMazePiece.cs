using UnityEngine;

/// <summary>
/// Marks the maze room selected in the builder; it goes away when the orbit target leaves the
/// room or play mode starts.
/// </summary>
public class BuilderSelectedMazePiece : MonoBehaviour
{
}
