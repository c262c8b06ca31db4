using UnityEngine;

/// <summary>
/// Click handler that starts a mission step, first getting the player off anything they are
/// parented to and into a zone.
/// </summary>
public class USDoMissionStep : UIScript
{
    private GSFOID mOid;
    public GSFOID oid
    {
        get { return mOid; }
        set { mOid = value; }
    }
    
    private GSFQuest mQuest;
    public GSFQuest quest
    {
        get { return mQuest; }
        set { mQuest = value; }
    }
    
    private string mDescription;
    public string description
    {
        get { return mDescription; }
        set { mDescription = value; }
    }

	private bool mIsMiniGame;
	public bool isMiniGame
	{
		get { return mIsMiniGame; }
		set { mIsMiniGame = value; }
	}

	private TaskController.QuestInfo mMissionQuest = new TaskController.QuestInfo();
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
		// First make sure that the player is not climbing before we continue with
		// the mission. Ideally we should restrict the player from climbing if he's
		// already in the middle of a missions, but seeing how limited the server 
		// support we're getting right now to make something happen, it is better we
		// just make do with this.
		if (PlayerController.Instance.transform.parent != null)
		{
			LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
		}
		
		MissionController.Instance.HideMission();
		
		// The same QuestInfo instance is reused on every click, so its quest and player quest id
		// are overwritten each time.
		mMissionQuest.questAssets = mQuest;
		mMissionQuest.questAssets.playerQuestId = mOid;
		
		// If the player's current zone is null, it probably means that the player
		// is a new login. Sadly, we cannot do map events if the player is currently
		// on the login area, so we need to warp the player to the login zone. There
		// isn't an easy way to check which zone is the login zone, but we can figure
		// that out if the zone is Spring Bay
		if ((ZoneManager.Instance.currentZone == null) && !mIsMiniGame)
		{
			// Only a zone whose name is exactly "Spring Bay" counts; with no such zone, no mission
			// gets created.
			foreach (GSFZone zone in ZoneManager.Instance.ZoneDictionary.Values)
			{
				if (zone.name == "Spring Bay")
				{
					// The listener is added before traveling so the mission is only created once
					// the login animation has loaded.
					NotificationService<string>.AddListener("loginAnimationIsLoaded", CreateMission);
					ZoneManager.Instance.TravelToZone(zone.oid, true, null);
					break;
				}
			}
		}
		else
		{
			CreateMission(null);
		}
        SoundManager.Instance.PlayMapped("MissionStepDoIt:onMouseClick", SoundManager.VolumeSource.Sounds, null);
    }
	
	/// <summary>
	/// Removes its own listener first, so travel followed by a later load event creates the mission
	/// only once.
	/// </summary>
	private void CreateMission(string s)
	{
		NotificationService<string>.RemoveListener("loginAnimationIsLoaded", CreateMission);
		
		// create mission
    	TaskController.Instance.CreateMissionTask(mMissionQuest,mDescription);
	}
}
