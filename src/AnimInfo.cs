/// <summary>
/// The animation the player's character has just switched to, as "PlayerAnimation" reports it.
/// </summary>
public class AnimInfo
{
	public string animationName = string.Empty;
	public float animationSpeed = 1.0f;
}
