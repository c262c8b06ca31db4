/*
 * Holds per-object click and radial menu settings as public fields, with no logic.
 */
using UnityEngine;

public class Properties : MonoBehaviour
{
    public bool clickable = false; 
    public RadialMenuManager.RadialType RadialType;
    public GSFOID gsfOid = null;
    public string radialName;
}
