/*
 * Once a player id is assigned, fetches that player's details from the cache and, when they
 * arrive, replaces each match of the id text in the owning text area with the player's world name.
 */
using System;
using System.Text.RegularExpressions;

public class LookupFriendName : UIScript
{
	private GSFOID mPlayerId;

	public GSFOID playerId
	{
		set
		{
			mPlayerId = value;
			PlayerInfoCache.Instance.GetPlayerDetails(mPlayerId, OnGetPlayerDetail);
		}
	}
	
	public override void OnInit()
	{
		base.OnInit();
	}
	
	public void OnGetPlayerDetail(GSFOID playerId, GSFOtherPlayerDetails info, params object[] parameters)
	{
		if (this == null || owner == null)
		{
			return;	// Script has been destroyed
		}

		if(!(owner is UITextArea))
		{
			return; // Cannot change player name
		}

		string srcMessage = (owner as UITextArea).text;

		if (info.worldName != null)
		{
			(owner as UITextArea).text = Regex.Replace(srcMessage, playerId.ToString(), info.worldName);
		}
	}	
}
