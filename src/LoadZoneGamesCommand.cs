using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a zone's minigame data and ends once the game list has arrived and one
/// MiniGameDataComplete event has been counted per game. The zone can be given by oid or by name; a
/// name is resolved to an oid in Begin.
/// </summary>
public class LoadZoneGamesCommand : QueueableObject
{
    private GSFOID mZoneId;
    private string mZoneName;
    private int mGameCount = 0;
    private int mLoaded = 0;

    public LoadZoneGamesCommand(GSFOID zoneId)
    {
        this.mZoneId = zoneId;
    }

    public LoadZoneGamesCommand(string zoneName)
    {
        this.mZoneName = zoneName;
    }

    public override void Begin()
    {
        if (mZoneId == null)
        {
            mZoneId = ZoneManager.Instance.GetZoneByName(mZoneName).oid;
        }

        NotificationService<string>.AddListener("MiniGameDataComplete", HandleGameInfo);
        MiniGameServiceManager.Instance.GetZoneGames(mZoneId, LoadGamesComplete);
    }

    private void LoadGamesComplete(List<GSFGame> games)
    {
        if (games != null)
        {
            // The list and the events can arrive in either order, so both handlers compare the
            // counters. Example: with 3 games, if 2 events come before the list, it ends on the
            // third event. An empty list ends at once because 0 == 0.
            mGameCount = games.Count;

            if (mLoaded == mGameCount)
            {
                NotificationService<string>.RemoveListener("MiniGameDataComplete", HandleGameInfo);
                End();
            }
        }
        else
        {
            Debug.LogWarning("no game in the zone");
            End();
        }
    }

    private void HandleGameInfo(string status)
    {
        // This counts one finished game. Until the list arrives mGameCount is 0.
        mLoaded++;

        if (mLoaded == mGameCount)
        {
            NotificationService<string>.RemoveListener("MiniGameDataComplete", HandleGameInfo);
            End();
        }
    }

}
