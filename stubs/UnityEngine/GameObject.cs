// Stand-in for the game engine (UnityEngine): scene objects.
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public Transform transform { get; internal set; }
	}
}
