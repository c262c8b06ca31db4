/*
 * Tags a GameObject with a clothing kind, pants or shirts, and a count defaulting to five.
 */
using UnityEngine;

public class IntroAvatarClothing : MonoBehaviour 
{

    public enum ClothingType
    {
        Pants,
        Shirts,
    }

    public ClothingType clothingType;
    public int clothesCount = 5;
}
