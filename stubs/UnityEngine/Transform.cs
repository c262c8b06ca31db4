// Stand-in for the game engine (UnityEngine): position, rotation, scale and hierarchy.
namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		public Vector3 localScale { get; set; }
	}
}
