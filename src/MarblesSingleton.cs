/// <summary>
/// Shared instance of a Marbles manager: MarblesSingleton&lt;T&gt;.Instance is created on first use
/// and found by every script of the game through this one place.
/// </summary>
public class MarblesSingleton<T> where T : class, new()
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new T();
			}
			return mInstance;
		}
	}
}
