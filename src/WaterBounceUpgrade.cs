/*
 * WaterBounce-slot upgrade; each ApplyUpgrade call adds additionalBounces to
 * GameLogic.instance.bounces, so applying it twice counts twice.
 */
using UnityEngine;

public class WaterBounceUpgrade : GHUpgrade, IUpgradable {

    int additionalBounces;
	
	public WaterBounceUpgrade(int bounces, string name, int cost, int index) : base(name, cost, index) {
        additionalBounces = bounces;
    }
	
    public string GetUpgradeSlot() {
        return UpgradeSlot.WaterBounce.ToString();
    }
	
	public void ApplyUpgrade() {
		GameLogic.instance.bounces += additionalBounces;
	}
}
