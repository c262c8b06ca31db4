/*
 * Holds one cache entry's key, value, access count and expiry, and orders entries by expiry so the
 * soonest to expire sorts first. An entry counts as infinite while its expiry equals
 * DateTime.MaxValue. A time-to-live makes the expiry slide, so each Update moves it to now plus
 * that span, while a fixed date stays where it was set.
 */
using System;

public class GFSCacheKey : IComparable<GFSCacheKey>
{
	// Private member data
	private int accessCount;
	private DateTime expiryTime;
	private TimeSpan timeToLive;
	private object key;
	private object value;
	private bool updateExpiry;

	// public Constructors
	public GFSCacheKey(object key, object value) {
		this.key = key;
		this.value = value;
		
		// MaxValue marks the entry as infinite, and IsInfinite tests for exactly this value.
		this.expiryTime = DateTime.MaxValue;
	}
	
	public GFSCacheKey(object key, object value, DateTime expiry) : this(key, value) {
		SetAsFinite(expiry);
	}
	
	public GFSCacheKey(object key, object value, TimeSpan timeToLive) : this(key, value) {
		SetAsFinite(timeToLive);
	}	

	// public Properties
	public bool IsInfinite {
		get {
			return DateTime.MaxValue == expiryTime;
		}
	}
	public bool ChangesExpiryOnUpdate {
		get {
			return updateExpiry;
		}
	}
	
	public object Key {
		get {
			return key;
		}
	}
	
	public object Value {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}
	
	public int AccessCount {
		get {
			return accessCount;
		}
		set {
			accessCount = value;
		}
	}
	
	public DateTime ExpiryTime {
		get {
			return expiryTime;
		}
		set {
			this.expiryTime = value;
		}
	}
	
	// public Methods	
	public void SetAsFinite(TimeSpan timeToLive) {
		this.timeToLive = timeToLive;
		this.updateExpiry = true;
		UpdateExpiry();
	}
	
	public void SetAsFinite(DateTime expiryTime) {
		this.updateExpiry = false;
		this.expiryTime = expiryTime;
	}
	
	/// <summary>
	/// Finites can be set as infinite.
	/// </summary>
	public void SetAsInfinite() {
		this.updateExpiry = false;
		this.expiryTime = DateTime.MaxValue;
	}
	
	public void Update () {
		this.AccessCount++;
		if (updateExpiry) UpdateExpiry();
	}
	
	#region IComparable<GFSCacheKey> Members
	
	public int CompareTo(GFSCacheKey other)
	{
		// A null entry sorts before any entry.
		if (other == null) {
			return 1;
		}
		int expirtyCompareResults = this.ExpiryTime.CompareTo(other.ExpiryTime);
		if (expirtyCompareResults != 0) {
			return expirtyCompareResults;
		}
		// Equal expiries fall back to the key hash codes, so hashes 5 and 9 give -1, and different
		// keys with equal hashes compare as 0.
		return key.GetHashCode().CompareTo(other.key.GetHashCode());
	}
	
	#endregion

	// private Methods
	private void UpdateExpiry() {
		this.ExpiryTime = DateTime.Now + timeToLive;
	}
}
