/*
 * Finds the building nearest the player and offers one button per completion stage plus a Next
 * button. Each button's QAUSSetBuildingStage script receives the building's oid and a stage.
 * PrepareCallBacks picks the building and fills the buttons. ToggleUI, driven by the
 * EnableBuildingStage notification, enables or disables them and refreshes the status text.
 */
using UnityEngine;
using System.Collections.Generic;

public class QAToolsChangeBuildingStage : QAToolsUI {

	/// <summary>
	/// Compared with a squared distance, so 100 means within 10 units.
	/// </summary>
	const float cMinDistance = 100.0f;
	BuildingManager.Building mBuilding;
	
	public override void PrepareCallBacks ()
	{
		UIWidget root = UIManager.Instance.root.FindWidget("root ChangeBuildingStage");
		if (root != null)
		{
			mBuilding = FindNearestBuilding();
			// A building counts only if its container has a child, whose name is shown as the
			// building name.
			if (mBuilding != null && mBuilding.buildingContainer.transform.childCount > 0)
			{
				EventReceiver.TriggerEvent("SelectedStageText", "Building " + mBuilding.buildingContainer.transform.GetChild(0).gameObject.name + " stage " + mBuilding.completionAmount);
				SetUpButtons(root);
			}
			else
			{
				EventReceiver.TriggerEvent("SelectedStageText", "No building near player");
			}
		}

		NotificationService<bool>.AddListener("EnableBuildingStage", ToggleUI);
	}

	public override void OnDestroy ()
	{
		NotificationService<bool>.RemoveListener("EnableBuildingStage", ToggleUI);
		base.OnDestroy ();
	}

	BuildingManager.Building FindNearestBuilding()
	{
		float dist = float.MaxValue;
		BuildingManager.Building foundBuilding = null;

		Vector3 myPos = PlayerController.Instance.position;

		foreach(KeyValuePair<GSFOID, BuildingManager.Building> building in BuildingManager.Instance.buildings)
		{
			if (building.Value.buildingContainer != null && building.Value.buildingContainer.transform.childCount > 0)
			{
				Transform buildingAsset = building.Value.buildingContainer.transform.GetChild(0);
				// Squared distances order candidates the same as true distances.
				float curDist = Vector3.SqrMagnitude(myPos - buildingAsset.position);

				if (curDist < dist)
				{
					dist = curDist;
					foundBuilding = building.Value;
				}

				// Each direct child of the asset is tested too, so a large building is found when
				// the player stands near any of its parts.
				for (int i = 0; i < buildingAsset.transform.childCount; ++i)
				{
					Transform child = buildingAsset.transform.GetChild(i);
					curDist = Vector3.SqrMagnitude(myPos - child.position);
					
					if (curDist < dist)
					{
						dist = curDist;
						foundBuilding = building.Value;
					}
				}
			}
		}

		// With no building in range, or none at all, dist stays above the limit and null is
		// returned.
		if (dist > cMinDistance) { foundBuilding = null; }

		return foundBuilding;
	}

	void SetUpButtons( UIWidget root)
	{
		int i = 0;
		foreach (KeyValuePair<long, GSFAsset> stageAsset in mBuilding.completionAssets)
		{
			// Buttons are numbered from 1 in enumeration order; a stage without a matching widget
			// is skipped.
			UIButton button = root.FindWidget("StageButton" + (++i)) as UIButton;

			if (button != null)
			{
				button.visible = true;
				button.text = "Stage " + stageAsset.Key;

				QAUSSetBuildingStage script = button.GetScript<QAUSSetBuildingStage>();
				if (script != null)
				{
					script.buildingOid = mBuilding.building.oid;
					script.buildingStage = stageAsset.Key;
				}
			}
		}

		UIButton nextButton = root.FindWidget("StageButtonNext") as UIButton;
		if (nextButton != null)
		{
			nextButton.visible = true;
			QAUSSetBuildingStage script = nextButton.GetScript<QAUSSetBuildingStage>();
			if (script != null)
			{
				script.buildingOid = mBuilding.building.oid;
				// The Next button carries -1 instead of a stage key.
				script.buildingStage = -1;
			}
		}
	}

	void ToggleUI(bool param)
	{
		UIWidget root = UIManager.Instance.root.FindWidget("root ChangeBuildingStage");
		if (root != null && mBuilding != null)
		{
			bool active = param;

			// Assumes the same StageButton1 to StageButtonN numbering that SetUpButtons used.
			for (int i = 0; i < mBuilding.completionAssets.Count; ++i)
			{
				UIButton stageButton = root.FindWidget("StageButton" + (i + 1)) as UIButton;
				if (stageButton != null)
				{
					stageButton.enabled = active;
				}
			}

			UIButton button = root.FindWidget("StageButtonNext") as UIButton;
			if (button != null)
			{
				button.enabled = active;
			}

			if (active)
			{
				string str = "?";
				if (mBuilding.buildingContainer.transform.childCount > 0)
				{
					 str = mBuilding.buildingContainer.transform.GetChild(0).gameObject.name;
				}

				EventReceiver.TriggerEvent("SelectedStageText", "Building " + str + " stage " + mBuilding.completionAmount);
			}
		}
	}
}
