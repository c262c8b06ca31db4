/*
 * Tracks which action game states, such as fishing, run for the equipped right-hand item, and
 * keeps the avatar's animation set in step with them. One shared instance holds the list of active
 * states and the id of the player item that enabled them. ChangeActionState maps an item type to a
 * state class, adds or removes that state, and swaps animation sets. CancelAction,
 * EnableActionStates and Cleanup act on whatever states are listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Action Game State Base Class

/// <summary>
/// Subclasses need a public parameterless constructor, because AddActionState creates them with
/// Activator.CreateInstance.
/// </summary>
public abstract class ActionGameState
{
    public abstract void Enable();
    public abstract void Disable();
}

#endregion Action Game State Base Class

public class ActionItemManager
{
    #region Properties

    public ItemBase equippedActionItem
    {
        get
        {
            // Looked up on every read rather than cached; the id is set and cleared only by
            // ChangeActionState and Cleanup.
            return InventoryManager.Instance.GetItemById(mEquippedPlayerItemId);
        }
    }

    /// <summary>
    /// Holds at most one instance per concrete state type, because AddActionState returns early for
    /// a type already present.
    /// </summary>
    private List<ActionGameState> mActiveGameStates;
    
    private GSFOID mEquippedPlayerItemId;   //The player item id tied to the current action state

    public static readonly ActionItemManager Instance = new ActionItemManager();

    #endregion //Properties

    #region Public Functions

    public void Cleanup()
    {
        foreach (ActionGameState gs in mActiveGameStates)
        {
            gs.Disable();
        }
        mActiveGameStates.Clear();
        mEquippedPlayerItemId = null;
    }

    /// <summary>
    /// Searches children, including inactive ones, for the first AvatarSlot whose category is
    /// RightHand; null input or no match gives null.
    /// </summary>
    public GameObject GetActionItemObject(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        AvatarSlot[] avatarSlots = go.GetComponentsInChildren<AvatarSlot>(true);
        foreach (AvatarSlot slot in avatarSlots)
        {
            if (slot.category == ItemType.RightHand)
            {
                return slot.gameObject;
            }
        }
        return null;
    }

    public GSFPlayerItem GetActionPlayerItem()
    {
        GSFOID playerItemId = null;

        // There is no break, so if several keys map to RightHand, the last one enumerated wins.
        foreach (KeyValuePair<GSFOID, ItemType> kvp in DressAvatarManager.Instance.SlotKeys)
        {
            if (kvp.Value == ItemType.RightHand)
            {
                playerItemId = kvp.Key;
            }
        }

        if (playerItemId == null || DressAvatarManager.Instance.CurrentAttire == null)
        {
            return null;
        }
        return DressAvatarManager.Instance.CurrentAttire.GetClothing(playerItemId);
    }
    
    /// <summary>
    /// Only Fishing maps to a state; any other type returns without changing anything. While there
    /// is no active avatar object, nothing happens, not even storing the item id.
    /// </summary>
    public void ChangeActionState(ItemType type, bool enable, GSFOID playerItemId)
    {
        Type gsType = null;   
        switch (type)
        {
            case ItemType.Fishing:
                gsType = typeof(FishingGameState);
                break;
            default:
                return;
        }

        if (AvatarManager.Instance.activeAvatarObject != null)
        {
            var anims = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();

            if (enable)
            {
                mEquippedPlayerItemId = playerItemId;
                AddActionState(gsType);
                // The state is added before the slot is searched, and the animation set switches
                // only if both the right-hand object and a slot on it are found.
                GameObject actionObj = GetActionItemObject(AvatarManager.Instance.activeAvatarObject);
                if (actionObj != null)
                {
                    AvatarSlot slot = actionObj.GetComponentInChildren<AvatarSlot>();
                    if (slot != null)
                    {
                        anims.SwitchSet(slot.characterAnimationSet);
                    }
                }
            }
            else
            {
                mEquippedPlayerItemId = null;
                RemoveActionState(gsType);
                // Runs even when no matching state was listed, since RemoveActionState then only
                // logs a warning.
                anims.SwitchSet("3d");
            }
        }
    }

    /// <summary>
    /// An existing state of this exact type is not re-enabled, so one left disabled by
    /// EnableActionStates(false) stays disabled. A new state is listed before its Enable runs.
    /// </summary>
    private void AddActionState(Type gameStateType)
    {
        foreach (ActionGameState gs in mActiveGameStates)
        {
            if (gs.GetType() == gameStateType)
            {
                return;
            }
        }
        ActionGameState actionGameState = Activator.CreateInstance(gameStateType) as ActionGameState;
        mActiveGameStates.Add(actionGameState);
        actionGameState.Enable();
    }

    /// <summary>
    /// Unlike ChangeActionState, an unsupported type logs a warning. Matching states are cancelled
    /// but stay in the list.
    /// </summary>
    public void CancelAction(ItemType gameStateType)
    {
        Type gsType = null;
        switch (gameStateType)
        {
            case ItemType.Fishing:
                gsType = typeof(FishingGameState);
                break;
            default:
                Debug.LogWarning("Action item type not supported: " + gameStateType.ToString()); 
                return;
        }
            
        foreach (ActionGameState gs in mActiveGameStates)
        {
            if (gs.GetType() == gsType && gs is FishingGameState)
            {
                ((FishingGameState)gs).Cancel();
            }
        }
	}

    /// <summary>
    /// Removes only the first state of the exact type, calling Disable before removal.
    /// </summary>
    private void RemoveActionState(Type gameStateType)
    {
        ActionGameState gs = null;
        foreach (ActionGameState actionGameState in mActiveGameStates)
        {
            if (actionGameState.GetType() == gameStateType)
            {
                gs = actionGameState;
                break;
            }
        }

        if (gs != null)
        {
            gs.Disable();
            mActiveGameStates.Remove(gs);
        }
        else
        {
            Debug.LogWarning("Game state wasn't found for " + gameStateType);
        }
    }

    /// <summary>
    /// Neither adds nor removes states, so the list and the held item id stay unchanged.
    /// </summary>
    public void EnableActionStates(bool enable)
    {
        foreach (ActionGameState actionGameState in mActiveGameStates)
        {
            if (enable)
            {
                actionGameState.Enable();
            }
            else
            {
                actionGameState.Disable();
            }
        }
    }

    #endregion //Public Functions

    #region Construction

    private ActionItemManager()
    {
        mActiveGameStates = new List<ActionGameState>();
    }

    #endregion //Construction
}
