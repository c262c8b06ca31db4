/*
 * Upgrade catalog plus one active upgrade per slot name. SetActive replaces whatever holds a slot,
 * GetNextUpgrade looks for the index after the active one, and ApplyUpgrades runs every active
 * upgrade. Every item must implement IUpgradable, or the casts throw.
 */
using UnityEngine;
using System.Collections.Generic;


public class UpgradeManager : MonoBehaviour {

    public List<GHUpgrade> availableUpgrades;
    public Dictionary<string,GHUpgrade> activeUpgrades;
    
    public void SetActive(GHUpgrade upgrade) {

        string slot = ((IUpgradable) upgrade).GetUpgradeSlot();

        if(activeUpgrades.ContainsKey(slot)) {
            activeUpgrades[slot] = upgrade;
        } else {
            activeUpgrades.Add(slot, upgrade);
        }
    }

    public void ApplyUpgrades() {

        foreach(KeyValuePair<string, GHUpgrade> item in activeUpgrades) {
           ((IUpgradable) item.Value).ApplyUpgrade();
        }
    }

    public GHUpgrade GetNextUpgrade(string slot) {

        // Example: an active Fuel upgrade with index 2 leads to a search for Fuel index 3; an
        // empty slot starts at 0, and no match gives null.
        int index = activeUpgrades.ContainsKey(slot) ? activeUpgrades[slot].upgradeIndex + 1 : 0;

        return GetUpgrade(slot, index);
    }

    private GHUpgrade GetUpgrade(string slot, int index) {

        foreach(GHUpgrade item in availableUpgrades) {
            
            if(((IUpgradable) item).GetUpgradeSlot() == slot && item.upgradeIndex == index) {
                return item;
            }
        }

        return null;
    }

    void Awake() {
        // Both collections exist only after Awake, so earlier calls would find them null.
        availableUpgrades = new List<GHUpgrade>();
        activeUpgrades = new Dictionary<string, GHUpgrade>();
    }
}
