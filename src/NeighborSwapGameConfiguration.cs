/// <summary>
/// Holds a texture size and two grid dimensions. Serialize returns at once on a null node.
/// Otherwise it runs the base reader, then sets only textureSize, from a child tagged texturesize
/// in any letter case.
/// </summary>
public class NeighborSwapGameConfiguration : MicrogameConfiguration
{
	public int textureSize = 512;

	public int sx = 2;

	public int sy = 2;

	public NeighborSwapGameConfiguration()
	{
	}

	public override void Serialize(TreeNode pConfigNode)
	{
		if (pConfigNode == null)
		{
			return;
		}
		base.Serialize(pConfigNode);
		foreach (TreeNode i in pConfigNode.children)
		{
			switch (i.tag.ToLower())
			{
				case "texturesize":
				{
					this.textureSize = i.AsInt();
					break;
				}
				default:
				{
					break;
				}
			}
		}
	}
}
