/*
 * Shared data for purchasable upgrades. The constructor looks up the Upgrade object's
 * UpgradeManager and the GAME object, so both must exist by then. Purchase marks the upgrade
 * bought, makes it its slot's active upgrade, and sends OnUpgradePurchase.
 */
using UnityEngine;

public class GHUpgrade {
	
	public int upgradeCost;
	public string upgradeName;
	public bool purchased;
	public int upgradeIndex;
	
	protected UpgradeManager upgradeManager;
	protected GameObject sendMessageTarget;
	
	public GHUpgrade(string name, int cost, int index) {
		
		upgradeManager = GameObject.Find("Upgrade").GetComponent<UpgradeManager>();
		sendMessageTarget = GameObject.Find("GAME");
		
		upgradeName = name;
		upgradeCost = cost;
		upgradeIndex = index;
	}
	
	public void Purchase() {
        
		purchased = true;
        // SetActive casts to IUpgradable, so every subclass must implement it.
        upgradeManager.SetActive(this);
		
        if(sendMessageTarget != null) {
            sendMessageTarget.SendMessage("OnUpgradePurchase",this);
		}
	}
}
