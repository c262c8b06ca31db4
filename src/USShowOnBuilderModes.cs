/*
 * Sets its owner's visibility on every update from the state of BuilderOptions.Instance.
 * OnSerializeFrom fills four mode lists from '|'-separated enum names and an optional home or yard
 * restriction; OnUpdate applies the restriction first, then shows the owner only if the current
 * mode is in each non-empty list, so an empty list places no limit. Clearing enabled stops it from
 * touching visibility at all.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class USShowOnBuilderModes : UIScript
{
	
	
	private enum Restriction
	{
		None,
		ShowInHomeOnly,
		ShowInYardOnly
	};
	
	private Restriction mRestriction = Restriction.None;
	
	private List<BuilderOptions.EditMode> editModes = new List<BuilderOptions.EditMode>();
	private List<BuilderOptions.MovementMode> movementModes = new List<BuilderOptions.MovementMode>();
	private List<BuilderOptions.HomeSceneMode> homeSceneModes = new List<BuilderOptions.HomeSceneMode>();
	private List<BuilderOptions.AquariumMode> fishingModes = new List<BuilderOptions.AquariumMode>();

	/// <summary>
	/// Set by USEnableUponCondition; while false OnUpdate leaves visibility as last set.
	/// </summary>
	public bool enabled = true;
	
	public override void OnUpdate(bool dimensionsChanged)
	{
		if (!enabled || owner == null || BuilderOptions.Instance == null)
		{
			return;
		}
		
		// The home restriction checks isInMaze and the yard restriction isInYard; failing either
		// hides the owner regardless of the mode lists.
		if ( (mRestriction == Restriction.ShowInHomeOnly) && (!BuilderOptions.Instance.isInMaze) )
		{
			owner.visible = false;
			return;
		}
		else if ( (mRestriction == Restriction.ShowInYardOnly) && (!BuilderOptions.Instance.isInYard) )
		{
			owner.visible = false;
			return;
		}
		
		// Set the visibility of this UI element
		bool show = true;
		
		// Example: editModes holding two modes and all other lists empty shows the owner exactly
		// while the edit mode is one of those two.
		if (editModes.Count > 0)
		{
			show = editModes.Contains(BuilderOptions.Instance.editMode);
		}
			
		if (movementModes.Count > 0)
		{
			show = show && movementModes.Contains(BuilderOptions.Instance.movementMode);
		}
		
		if (homeSceneModes.Count > 0)
		{
			show = show && homeSceneModes.Contains(BuilderOptions.Instance.homeSceneMode);
		}
		
		if (fishingModes.Count > 0)
		{
			show = show && fishingModes.Contains(BuilderOptions.Instance.aquariumMode);
		}
		
		owner.visible = show;
	}
	
	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("EditModes"))
		{
			// Enum.Parse is case-sensitive and throws on an unknown or empty name, e.g. from a
			// trailing '|', and nothing here catches it; a repeated tag adds to the list.
			string[] modes = node.AsString().Split('|');
			foreach (string mode in modes)
			{
				editModes.Add((BuilderOptions.EditMode)Enum.Parse(typeof(BuilderOptions.EditMode), mode));
			}
		}
		else if (node.TagIs("MovementModes"))
		{
			string[] modes = node.AsString().Split('|');
			foreach (string mode in modes)
			{
				movementModes.Add((BuilderOptions.MovementMode)Enum.Parse(typeof(BuilderOptions.MovementMode), mode));
			}
		}
		else if (node.TagIs("HomeSceneModes"))
		{
			string[] modes = node.AsString().Split('|');
			foreach (string mode in modes)
			{
				homeSceneModes.Add((BuilderOptions.HomeSceneMode)Enum.Parse(typeof(BuilderOptions.HomeSceneMode), mode));
			}
		}
		else if (node.TagIs("FishingModes"))
		{
			string[] modes = node.AsString().Split('|');
			foreach (string mode in modes)
			{
				fishingModes.Add((BuilderOptions.AquariumMode)Enum.Parse(typeof(BuilderOptions.AquariumMode), mode));
			}
		}
		else if (node.TagIs("Show In"))
		{
			// Any value other than home or yard, in any case, leaves the restriction unchanged.
			if (node.AsString().ToLower() == "home")
			{
				mRestriction = Restriction.ShowInHomeOnly;
			}
			else if (node.AsString().ToLower() == "yard")
			{
				mRestriction = Restriction.ShowInYardOnly;
			}
		}
	}
}
