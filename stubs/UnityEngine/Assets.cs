// Stand-in for the game engine (UnityEngine): shells of the asset and component types that the core and the rest share.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
	}

	public class Collider : Component
	{
	}
}
