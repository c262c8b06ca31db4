/*
 * On click, shows the mission identified by oid, which must be set before the click.
 */
using UnityEngine;

public class USDisplayMissionDetails : UIScript
{
	public GSFOID oid;
	
    public USDisplayMissionDetails()
       
    {
    }

	
  public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		MissionController.Instance.ShowMission(oid);
	}
	
}
