/*
 * Data on one choosable avatar, read by IntroAvatarRotator.
 */
using UnityEngine;

public class IntroAvatarSelectable : MonoBehaviour
{
    public int AvatarIndex;
    public bool selected;
    public int animLayer = 1;
    public string CMSID = string.Empty;
}
