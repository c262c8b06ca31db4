using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is attached on object that reprecents a slot of an avatar.
/// Each avatar slot is labeled with a category indicating what this slot is used for.
/// We can target these labeled slots for replacement and customization.
/// 
/// i.e. To change the head item, you first need to remove the current object attach to this slot then
/// load the new item into this slot.
/// </summary>
public class AvatarSlot : MonoBehaviour
{
	// This property define what this object is used for.  What this particular object is used for.  (i.e. shirt, face, head)
	public ItemType category;
    public MountPointType mountPoint;//where is this item able to attach

    public bool isBase;//is this asset part of the base asset
    public bool canBeHidden;//is it possible to hide this slot
    public bool hideEars;//called hide ears but the process doesn't seem very specific, see RemoveLeftEar
    public List<string> hideEarsExceptions;
    public bool hideAllUnderneath;//should this hide all mutatables beneath it
    public bool removeFromSnapshot;//is this part of the base character the hides it

    public List<ItemType> slotToHideWhenWorn = new List<ItemType>();//which slots should be hid if this slot is worn

    /// <summary>
    /// Kept so callers can tell when the GameObject has already been torn down.
    /// </summary>
    private bool mIsDestroyed = false;

    // For skin only, skin must in slot 0 of the material;
    public int skinMaterialIndex = -1;
    /// <summary>
    /// Defaults to -1, meaning no skin material has been set.
    /// </summary>
    public string characterAnimationSet = string.Empty;

	public bool IsDestroyed
    {
        get { return mIsDestroyed; }
    }
	
	// Detach this object from the scene, re-attaching will cause a crash
	public void DestroyGameObject()
	{
                DestroyImmediate(gameObject);
                mIsDestroyed = true;
	}
}
