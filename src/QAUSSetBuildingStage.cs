///
/// \file	QAUSSetBuildingStage.cs
/// \date	01/06/2011
/// \brief	Defines the behavior of a button controlled by a clickable asset used to request the
/// 		building stage for the building in the testbed then fire an event to communicate the request
/// 		to the server.
///
using UnityEngine;

/// \class  QAUSSetBuildingStage
/// \date	01/06/2011
/// \brief	Executes the action of requesting the building stage for a building.
[AddComponentMenu("USXMLUI/Buttons/QA US Set Building Stage")]
public class QAUSSetBuildingStage : UIScript
{
	/// \brief	The building stage to be set.
	private				long				mBuildingStage;
	
	/// \brief	The GSFOID of the building whose stage is to be set.
	private				GSFOID				mBuildingOid;
	
	/// \property	buildingStage
	/// \brief		Getter/Setter for the building stage
	public    long                              buildingStage
	{
		get { return mBuildingStage; }
		set { mBuildingStage = value; }
	}
	
	/// \property	buildingOid
	/// \brief		Getter/Setter for the GSFOID
	public    GSFOID                            buildingOid
	{
		get { return mBuildingOid; }
		set { mBuildingOid = value; }
	}

	/// \fn		public override void OnMouseClick(KeyCode key, Vector2 pos)
	/// \brief	Requests the appropriate stage for the building.
	public    override void                     OnMouseClick(KeyCode key, Vector2 pos)
	{
		BuildingManager.Building building;
		// A null oid or an oid not present in BuildingManager's building map makes the click do
		// nothing.
		if (mBuildingOid != null && BuildingManager.Instance.buildings.TryGetValue(mBuildingOid, out building))
		{
			long reqStage = mBuildingStage;
			long completionAmount = -1;
			// A stage of -1 asks for any stage other than the current one: the loop picks the
			// first completion key after the one equal to the building's current completion
			// amount.
			if (reqStage == -1) // random stage.... doesn't matter the content of the assets...
			{
				foreach (long cKey in building.completionAssets.Keys)
				{
					if (cKey == building.completionAmount)
						completionAmount = cKey;
					// If the current amount is the last key, or matches no key, reqStage stays -1
					// and no load is requested.
					if (completionAmount >= 0 && cKey != completionAmount)
					{
						reqStage = cKey;
						break;
					}
				}
			}
			
			if (reqStage >= 0)
			{
				// The listener is added before the load starts so a synchronous "BuildingsLoaded"
				// is not missed; stage buttons stay disabled until it arrives.
				NotificationService<bool>.AddListener("BuildingsLoaded", OnBuildingsLoaded);
				NotificationService<bool>.Notify("EnableBuildingStage", false);
				BuildingManager.Instance.LoadSpecifiedBuilding(mBuildingOid, reqStage);
			}
		}
	}

	/// \fn		private void OnBuildingsLoaded(bool param)
	/// \brief	Removes the bool list event and notifies the system about finished status of building
	/// 		stage loading.
	private   void                              OnBuildingsLoaded(bool param)
	{
		// The listener removes itself, so each click re-enables the stage buttons once.
		NotificationService<bool>.RemoveListener("BuildingsLoaded", OnBuildingsLoaded);
		NotificationService<bool>.Notify("EnableBuildingStage", true);
	}
}
