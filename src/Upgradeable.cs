public enum UpgradeSlot {
	AirCurrent,
	Fuel,
	Power,
	WaterBounce
}

/// <summary>
/// Interface Upgradable is implemented by any object that can be upgraded.
/// </summary>
public interface IUpgradable {
	/// <summary>
	/// Returns a string rather than an UpgradeSlot value.
	/// </summary>
	string GetUpgradeSlot();
	void ApplyUpgrade();
}
