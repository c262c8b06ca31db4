/*
 * Attaches a CMSID string, empty by default, to a GameObject.
 */
using UnityEngine;

public class IntroAvatarClothesSelectable : MonoBehaviour {
    public string CMSID = string.Empty;
}
