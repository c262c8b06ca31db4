/// <summary>
/// Holds game tuning values with built-in defaults, read through getter-only properties on one
/// shared static instance. Serialize overwrites those defaults from a TreeNode's child nodes by
/// matching each child's tag. Unmatched tags are skipped, missing tags leave their default, and a
/// repeated tag keeps its last value.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// Serialize called on this shared instance changes the values that every reader of these
	/// properties sees.
	/// </summary>
	public static GameConfig Instance = new GameConfig();
	
	public float	timeoutLength {get {return mTimeoutLength;}}
	public float	logoutDelay {get {return mLogoutDelay;}}
	public float	maxEnergy {get {return mMaxEnergy;}}
	public float	heartbeatFrequency {get {return mHeartbeatFrequency;}}
	public int		subscriptionWarningDays {get {return mSubscriptionWarningDays;}}
	public double	cacheExpiryDays {get {return mCacheExpiryDays;}}
	public int		maxXPLevel {get {return mMaxXPLevel;}}
	public int		maxRPLevel {get {return mMaxRPLevel;}}
	public int      maxFreePlayXPLevel {get {return mMaxFreePlayXPLevel;}}
	
	private float mTimeoutLength = 600.0f;
	private float mLogoutDelay = 120.0f;
	private float mMaxEnergy = 100.0f;
	private float mHeartbeatFrequency = 60.0f;
	private int mSubscriptionWarningDays = 5;
	private double mCacheExpiryDays = 30;
	private int mMaxXPLevel = 50;
	private int mMaxRPLevel = 20;
	private int mMaxFreePlayXPLevel = 20;
	
	public void Serialize(TreeNode node)
	{
		// Null or empty children leave every default in place.
		if(node.children != null && node.children.Count > 0)
		{
			foreach(TreeNode childNode in node.children)
			{
				if(childNode.TagIs("TimeoutLength"))
				{
					mTimeoutLength = childNode.AsFloat();
				}
				else if(childNode.TagIs("LogoutDelay"))
				{
					mLogoutDelay = childNode.AsFloat();
				}
				else if(childNode.TagIs("MaxEnergy"))
				{
					mMaxEnergy = childNode.AsFloat();
				}
				else if(childNode.TagIs("HeartbeatFrequency"))
				{
					mHeartbeatFrequency = childNode.AsFloat();
				}
				else if(childNode.TagIs("SubscriptionWarningDays"))
				{
					mSubscriptionWarningDays = childNode.AsInt();
				}
				else if(childNode.TagIs("CacheExpiryDays"))
				{
					// The value is read with AsInt and widened to the double field, so the
					// configured expiry is held as a whole number of days.
					mCacheExpiryDays = childNode.AsInt();
				}
				else if(childNode.TagIs("MaxXPLevel"))
				{
					mMaxXPLevel = childNode.AsInt();
				}
				else if(childNode.TagIs("MaxRPLevel"))
				{
					mMaxRPLevel = childNode.AsInt();
				}
				else if(childNode.TagIs("MaxFreePlayXPLevel"))
				{
					mMaxFreePlayXPLevel = childNode.AsInt();
				}
			}
		}
	}
}
