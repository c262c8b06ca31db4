/// <summary>
/// A UIPicture subtype that declares no members of its own.
/// </summary>
internal class UIScaleAnimationPicture : UIPicture
{
}
