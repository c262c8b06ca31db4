using UnityEngine;

/// <summary>
/// Define the behaviour of minimize application button/menu
/// </summary>
class USMinimizeMacApplication : UIScript
{
}
