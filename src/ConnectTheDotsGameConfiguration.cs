public class ConnectTheDotsGameConfiguration : MicrogameConfiguration
{
	public string configImage = string.Empty;
	public int dotDeviation = 5; //Number of pixels from the edge a dot can be tapped.
	public bool imageClosed = true; //true connect the dots, false connect the stars

public override void Serialize(TreeNode pConfigNode)
{
		if (pConfigNode != null)
		{
			base.Serialize(pConfigNode);
			foreach(TreeNode child in pConfigNode.children)
			{
				if(child.tag.ToLower() == "image")
				{
					configImage = child.value.ToString();
				}
				if(child.tag.ToLower() == "dotdeviation")
				{
					dotDeviation = child.AsInt();
				}
				if(child.tag.ToLower() == "imageisclosed")
				{
					imageClosed = child.AsBool();
				}
			}
	}
}

}
