/*
 * Reads optional delivery settings from the config node's children by tag. Missing tags leave a
 * field null, and a repeated tag overwrites the earlier value.
 */
using UnityEngine;

public class ItemDeliveryGameConfiguration : MicrogameConfiguration
{
	private string mParticlesFile;
	private string mTriggerScript;
	private string mArrowScript;
	private string mHitEvent;

	public string particlesFile { get { return this.mParticlesFile; } }
	public string triggerScript { get { return this.mTriggerScript; } }
	public string arrowScript { get { return this.mArrowScript; } }
	public string hitEvent { get { return this.mHitEvent; } }

	public override void Serialize(TreeNode configNode)
	{
		// With no node or no children, nothing is read, not even the base fields.
		if (configNode == null || configNode.children == null) return;
		base.Serialize(configNode);

		foreach (TreeNode child in configNode.children)
		{
			if (child.TagIs("Particles_File"))
			{
				this.mParticlesFile = child.AsString();
			}
			else if (child.TagIs("Trigger_Script"))
			{
				this.mTriggerScript = child.AsString();
			}
			else if (child.TagIs("Arrow_Script"))
			{
				this.mArrowScript = child.AsString();
			}
			else if (child.TagIs("Hit_Event"))
			{
				this.mHitEvent = child.AsString();
			}
		}
	}
}
