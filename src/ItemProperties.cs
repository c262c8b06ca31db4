/*
 * Unity component that stores which BlockType an item uses, defaulting to AllExceptRug.
 */
using UnityEngine;

public class ItemProperties : MonoBehaviour
{
    public enum BlockType
    {
        All,
        AllExceptRug,
    }

    public BlockType blockType = BlockType.AllExceptRug;
}
