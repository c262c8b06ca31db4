/*
 * Opens the billboard banner when the player clicks this object, unless the store layout is
 * visible, the mouse is over a UI widget, or the player is too far away. Banner text and click
 * range come from the tree node's children.
 */
using UnityEngine;

public class BillboardEvent : ConditonalObjectScript
{
	private const float ALLOWED_CLICK_DISTANCE = 1000.0f;

	public bool CloseEnough {
		get {
			Vector3 playerpos = PlayerController.Instance.gameObject.transform.position;
			Vector3 objpos = this.gameObject.transform.position;
			float diff = (playerpos - objpos).magnitude;
			// The bound is inclusive, measured in world units from object centres.
			return diff <= this.AllowedClickDistance;
		}
	}

	public string URL = "http://www.toymaker.example";

	public string Banner = string.Empty;

	public float AllowedClickDistance = 1000.0f;
	
	public override void SerializeFrom(TreeNode root)
	{
		// A later duplicate tag overwrites an earlier one, and missing tags keep the defaults.
		foreach(TreeNode node in root.children)
		{
			if(node.TagIs("URL"))
			{	
				this.URL = node.AsString();
			}
			if(node.TagIs("Banner"))
			{
				this.Banner = node.AsString();
			}
			if(node.TagIs("AllowedClickDistance"))
			{
				this.AllowedClickDistance = node.AsFloat();
			}
		}
	}
	
	public void Load()
	{
		BillboardAdvertizingUIManager.Instance.Show(this.Banner,"billboard");
	}

	public void OnMouseDown()
	{
		UIWidget layout = UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout");
		if(layout != null)
		{
			if(layout.visible)
			{
				return;
			}
		}

		if(UIManager.Instance.isMouseOverWidget)
		{
			return;
		}

		if(this.CloseEnough)
		{
			this.Load();
		}
	}
}
