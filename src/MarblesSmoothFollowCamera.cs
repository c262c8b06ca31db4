/// <summary>
/// The Marbles camera's follow mode: the standard smooth follow (behind and above the target,
/// easing height and turn), added and removed by MarblesCameraManager.
/// </summary>
public class MarblesSmoothFollowCamera : SmoothFollow
{
}
