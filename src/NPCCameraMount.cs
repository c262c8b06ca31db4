/*
 * Component holding only a mount name string, empty by default.
 */
using UnityEngine;
public class NPCCameraMount : MonoBehaviour
{
	public string	NPCMountName = string.Empty;
}
