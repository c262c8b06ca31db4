/// <summary>
/// Board size and fail time for the memory game, defaulting to 5 by 3 and 2. Serialize reads them
/// from child nodes whose tags match case-insensitively, and a value that fails to parse becomes 0.
/// </summary>
public class MemoGameConfiguration : MicrogameConfiguration
{
	public uint boardWidth = 5u;
	public uint boardHeight = 3u;
	public float failTime = 2f;
	
	public override void Serialize( TreeNode pConfigNode )
	{
		if(pConfigNode != null)
		{
			base.Serialize( pConfigNode );
			
			foreach( TreeNode child in pConfigNode.children )
			{
				if( child.tag.ToLower() == "boardwidth" )
				{ uint.TryParse(child.value.ToString(), out boardWidth); }
				if( child.tag.ToLower() == "boardheight" )
				{ uint.TryParse(child.value.ToString(), out boardHeight); }
				if( child.tag.ToLower() == "failtime" )
				{ float.TryParse(child.value.ToString(), out failTime); }
			}
		}
	}
}
