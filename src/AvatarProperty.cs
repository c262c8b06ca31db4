using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class contains properties of an avatar.  Currently it contains references to all the
/// asset objects for an avatar.
/// </summary>
public class AvatarProperty : MonoBehaviour
{
	// The avatar assets object that contains references to all the object that is part of the
	// avatar.
	public AvatarAssets assets;
	
	// Not used.  This is meant to store any additional groups that the avatar is associate with.
	public List<string> groups = new List<string>();
}
