using UnityEngine;

/// <summary>
/// Marks the world map pieces whose colliders stay clickable in front of the rest of the map.
/// </summary>
public class ForemostPositionCollider : MonoBehaviour
{
}
