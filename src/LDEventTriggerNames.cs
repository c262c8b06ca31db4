/// <summary>
/// Holds string names for notifications posted through NotificationService, so senders and
/// listeners agree; LDItemBehaviour posts RayDispenserLevelUp with it. Several constants differ
/// from their values, such as MechaShockAttack holding "ShockAttack", so listeners must match on
/// the value. MechaNixHit equals the literal LDItemBehaviour posts for its MechaNixHit case.
/// </summary>
public class LDEventTriggerNames
{
    public const string BackpackEmpty = "BackpackEmpty";
    public const string CosmicBackPackLevelUp = "CosmicBackPackLevelUp";
    public const string RayDispenserLightLevel1 = "RayDispenserLightLevel1";
    public const string RayDispenserLightLevel2 = "RayDispenserLightLevel2";
    public const string RayDispenserLightLevel3 = "RayDispenserLightLevel3";
    public const string RayDispenserLightLevel4 = "RayDispenserLightLevel4";
    public const string RayDispenserOff = "RayDispenserOff";
    public const string RayDispenserShieldOn = "RayDispenserShieldOn";
    public const string RayDispenserShootClient = "RayDispenserShootClient";
    public const string RayDispenserShoot = "RayDispenserShoot";

    public const string MechaNixHit = "MechaNixHit";
    public const string MechaGroundPoundWarning = "GroundPoundWarning";
    public const string MechaShockAttack = "ShockAttack";
    public const string MechaSpawnBombs = "SpawnBombs";

    public const string MultiplayerStartFlag = "MultiplayerStartFlag";

    public const string ItemStateChange = "ItemStateChange";

    public const string RayDispenserLevelUp = "RayDispenserLevelUp";
}
