/// <summary>
/// Pairs an animation clip with an int memory-size figure; as a struct it is copied by value.
/// </summary>
internal struct AnimationSizes
{
	public UnityEngine.AnimationClip anim;
	public int animMemSize;
}
