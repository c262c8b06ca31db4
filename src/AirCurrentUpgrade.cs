using UnityEngine;

/// <summary>
/// Always holds the AirCurrent slot, so buying another AirCurrentUpgrade replaces this one in
/// UpgradeManager.
/// </summary>
public class AirCurrentUpgrade : GHUpgrade, IUpgradable {
    
    float speedFactor;
    
    public AirCurrentUpgrade(float newForce, string name, int cost, int index) : base(name, cost, index) {
        speedFactor = newForce;
    }
    
    public string GetUpgradeSlot() {
        return UpgradeSlot.AirCurrent.ToString();
    }
    
    /// <summary>
    /// Overwrites the increment rather than adding to it, so only this upgrade's factor takes
    /// effect.
    /// </summary>
    public void ApplyUpgrade() {
        GameLogic.instance.speedFactorIncrement = speedFactor;
    }
}
