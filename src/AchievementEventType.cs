/// <summary>
/// Eleven event kinds; without explicit values they are numbered 0 to 10 in declaration order, so
/// reordering changes every later number.
/// </summary>
public enum AchievementEventType
{
	AWCoinsSent,
	Bounce,
	CoinCollected,
	Drift,
	FuelUsed,
	GameOver,
	GameWin,
	Launch,
	NixHit,
	SpeedFactor,
	UpgradePurchased
}
