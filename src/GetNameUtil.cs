/*
 * Returns a player's display names: playerName as the world name, or the active avatar's name.
 */
using UnityEngine;

/*
 * 
 * Returns the name of the user, either the World Name or the Zing Name.
 *  
 */

public static class GetNameUtil {
   	
	public static string GetWorldName(GSFPlayer gsfPlayer) {
		return gsfPlayer.playerName;
	}
	
	public static string GetZingName(GSFPlayer gsfPlayer) {
		return gsfPlayer.activePlayerAvatar.name;
	}
}
