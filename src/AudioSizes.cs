/// <summary>
/// Pairs an audio clip with an int memory-size figure; as a struct it is copied by value.
/// </summary>
internal struct AudioSizes
{
	public UnityEngine.AudioClip audio;
	public int audioMemSize;
}
