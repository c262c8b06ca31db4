using UnityEngine;

/// <summary>
/// Marks a maze piece (a room or the yard) of the home builder; the builder finds the starter
/// room and the decoration camera its bounds through it.
/// </summary>
public class BuilderPiece : MonoBehaviour
{
}
