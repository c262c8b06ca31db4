using UnityEngine;

/// <summary>
/// Base of the Marbles game's scene scripts.
/// </summary>
public class MarblesScript : MonoBehaviour
{
}
