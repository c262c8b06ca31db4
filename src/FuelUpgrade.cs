/*
 * Fuel-slot upgrade; each ApplyUpgrade call adds fuelAmount to GameLogic.instance.fuel, so
 * repeated calls stack.
 */
using UnityEngine;

public class FuelUpgrade : GHUpgrade, IUpgradable {
    
    float fuelAmount;
	
	public FuelUpgrade(float amount, string name, int cost, int index) : base(name, cost, index) {
        fuelAmount = amount;
    }
	
    public string GetUpgradeSlot() {
        return UpgradeSlot.Fuel.ToString();
    }
	
	public void ApplyUpgrade() {
		GameLogic.instance.fuel += fuelAmount;
	}
}
