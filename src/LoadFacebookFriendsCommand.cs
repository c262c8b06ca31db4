/*
 * On the Facebook host, adds Facebook friends on logins 1, 6, 11 and every fifth login after, then
 * ends.
 */
using UnityEngine;

public class LoadFacebookFriendsCommand : QueueableObject
{
    public LoadFacebookFriendsCommand() { }

    public override void Begin()
    {
        if (GameSettings.host == Host.facebook && GameSettings.LoginCount % 5 == 1)
        {
            FacebookAPI.addFacebookFriends();
        }
        End();
    }
}
