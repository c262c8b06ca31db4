/*
 * Power-slot upgrade; applying it adds power to upgradedGliderSpeed and copies that running total
 * to the glider's maxSpeed.
 */
using UnityEngine;

public class PowerUpgrade : GHUpgrade, IUpgradable {
    
    float power;
	
	public PowerUpgrade(float amount, string name, int cost, int index) : base(name, cost, index) {
        power = amount;
    }
	
    public string GetUpgradeSlot() {
        return UpgradeSlot.Power.ToString();
    }
	
	public void ApplyUpgrade() {
		GameLogic.instance.upgradedGliderSpeed += power;
        GameLogic.instance.glider.maxSpeed = GameLogic.instance.upgradedGliderSpeed;
	}
}
