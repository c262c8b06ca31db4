/// <summary>
/// Holds the tuning values for this microgame and overrides them from a TreeNode's children whose
/// lowercased tag matches a known key, after the base class has read its own settings.
/// </summary>
public class BarMatchGameConfiguration : MicrogameConfiguration
{
		public float likelyhoodToSwtichDir =0f;
		public float friction =0f;
		public float velocity = 100.0f;
		public float timeToMakeDecision =-1.0f;
		public float positionPercentage = -1.0f;
		public float sizePercentage = 0.1f;
		public bool sizeDynamic = true;
		
		//Assets
		//we inherit a bunch of assets from microgameConfiguration

		
	public override void Serialize(TreeNode pConfigNode)
	{
		// A null node leaves every field at its default and also skips the base class.
		if (pConfigNode != null)
		{
			base.Serialize(pConfigNode);
			
			// Tags are compared after ToLower, so case does not matter; a repeated tag is read
			// again, so the last one wins.
			foreach(TreeNode child in pConfigNode.children)
			{
				if(child.tag.ToLower() == "velocity")
				{
					// TryParse writes its out value even when it fails, so an unparsable value
					// sets the field to 0 (false for size_dynamic) rather than keeping the
					// default.
					float.TryParse( child.value.ToString(), out this.velocity);
				}
				if(child.tag.ToLower() == "position_percentage")
				{
					float.TryParse(child.value.ToString(), out this.positionPercentage);
				}
				if(child.tag.ToLower() == "size_percentage")
				{
					float.TryParse(child.value.ToString(), out this.sizePercentage);
				}
				if(child.tag.ToLower() == "likelyhood_to_switch_dir")
				{
					float.TryParse(child.value.ToString(), out this.likelyhoodToSwtichDir);
				}
				if(child.tag.ToLower() == "time_to_make_decision")
				{
					float.TryParse(child.value.ToString(), out this.timeToMakeDecision);
				}
				if(child.tag.ToLower() == "friction")
				{
					float.TryParse(child.value.ToString(), out this.friction);
				}
				if(child.tag.ToLower() == "size_dynamic")
				{
					bool.TryParse(child.value.ToString(), out this.sizeDynamic);
				}
			}
		}
	}

}
