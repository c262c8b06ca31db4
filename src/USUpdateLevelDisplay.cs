/*
 * Shows the player's level on a bitmap font widget. The level is set from the player stats at init
 * and then updated from "LevelUpValue" notifications until the script is destroyed.
 */
using UnityEngine;

public class USUpdateLevelDisplay : UIScript
{
    private UIBitmapFont mOwner;

    public USUpdateLevelDisplay()
        : base()
    {
    }

    public override void OnInit()
    {
        if (owner is UIBitmapFont)
        {
            mOwner = owner as UIBitmapFont;
        }
        else
        {
            Debug.LogError("Script USUpdateLevelDisplay must be attached to UIBitmapFont widget");
            DestroySelf();
            // Returning here also skips registering the listener, so there is nothing for
            // OnDestroy to find.
            return;
        }

        float level = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
        // Levels below 1 are shown as 1; for example, a stat of 0 displays "1".
        mOwner.SetChars(Mathf.Max((float)level, 1).ToString());
		NotificationService<int>.AddListener("LevelUpValue", UpdateLevel);
    }
	
	void UpdateLevel(int newLevel)
	{
        

		Debug.Log("UpdateLevel to " + newLevel);
        // A newLevel of 0 or less also displays as 1.
        mOwner.SetChars(Mathf.Max((float)newLevel,1).ToString());
	}

    public override void OnDestroy()
    {
        base.OnDestroy();
        NotificationService<int>.RemoveListener("LevelUpValue", UpdateLevel);
    }
    
}
