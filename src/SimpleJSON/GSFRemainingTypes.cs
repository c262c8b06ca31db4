/*
 * Holds host, update type and per-mesh, texture and terrain-cell size structs, plus SimpleJSON
 * binary tags.
 */
using UnityEngine;

public enum Host {
	generic,
	steam,
	facebook,
	google,
	apple
}

public enum UpdateType {
	None,
	OptionalUpdate,
	ForceUpdate
}

internal struct MeshSizes {
	public Mesh mesh;
	public int compMemSize;
}

internal struct TextureSizes {
	public Texture tex;
	public int texMemSize;
}

public struct TerrainPathCell {
	public float heightAtCell;
	public Vector2 position;
	public bool isAdded;
}

namespace SimpleJSON
{
	/// <summary>
	/// Tags start at 1, so a zero tag byte matches none of them.
	/// </summary>
	public enum JSONBinaryTag
	{
		Array			= 1,
		Class			= 2,
		Value			= 3,
		IntValue		= 4,
		DoubleValue		= 5,
		BoolValue		= 6,
		FloatValue		= 7,
	}
}
