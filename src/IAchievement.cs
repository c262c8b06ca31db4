using System.Collections;

/// <summary>
/// Achievements are event handling objects based on IAchievement.
/// </summary>
public interface IAchievement
{
	/// <summary>
	/// Gets the description of the achievement.
	/// </summary>
	/// <returns>The achievement as a string to enter into journal.</returns>
	string GetDescription();
	
	
	/// <summary>
	/// Event handling for the argument hashtable, called from broadcast
	/// </summary>
	/// <param name="args">
	/// A <see cref="System.Collections.Hashtable"/>
	/// </param>
	void OnAchievementEvent(Hashtable args);
	
}
