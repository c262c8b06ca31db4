/*
 * Counts how long each avatar has been active in the current session by listening to the heartbeat
 * service. Each heartbeat adds the heartbeat interval to the active avatar's running total. Totals
 * live in memory only and are lost on CleanUp, which also stops the heartbeat subscription.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class JournalCurrentSessionTimeManager
{

    private Dictionary<GSFOID, TimeSpan> mCurrentSessionPlayTimes =   new Dictionary<GSFOID, TimeSpan>();

    public JournalCurrentSessionTimeManager()
    {
       HeartBeat.Instance.Subscribe (HeartBeatAvatarTimeHandler);
    }

    ~JournalCurrentSessionTimeManager()
    {
        HeartBeat.Instance.UnSubscribe(HeartBeatAvatarTimeHandler);
    }
    private void AddNewAvatarTimeTracking(GSFOID newAvatarOID)
    {
        mCurrentSessionPlayTimes.Add(newAvatarOID, new TimeSpan(0, 0, 0));
    }

    public TimeSpan GetAvatarSessionPlayingTime(GSFOID avatarOID)
    {
        TimeSpan avatarSessionPlayingTime = new TimeSpan();
        // For an avatar never seen, TryGetValue leaves the default TimeSpan, so the caller gets
        // zero rather than an exception.
        mCurrentSessionPlayTimes.TryGetValue(avatarOID, out avatarSessionPlayingTime);
        return avatarSessionPlayingTime;
    }

    public void CleanUp()
    {
        HeartBeat.Instance.UnSubscribe(HeartBeatAvatarTimeHandler);
        mCurrentSessionPlayTimes.Clear();
    }

    public void HeartBeatAvatarTimeHandler (GSFHeartbeatSvc.GSFResponse playerStatsResponse)
    {
        if (ClientManager.Instance.player != null)
        {
            if (mCurrentSessionPlayTimes.ContainsKey(ClientManager.Instance.player.activePlayerAvatar.oid))
            {
                 // The interval is cast to whole seconds. For example, with a 30-second frequency,
                 // the totals after the first, second and third heartbeats are 0, 30 and 60
                 // seconds.
                 mCurrentSessionPlayTimes[ClientManager.Instance.player.activePlayerAvatar.oid] += new TimeSpan(0, 0, (int)GameConfig.Instance.heartbeatFrequency);
            }
            else
            {
                // The first heartbeat for an avatar only creates its zero entry, so the interval
                // before it is never counted.
                AddNewAvatarTimeTracking(ClientManager.Instance.player.activePlayerAvatar.oid);
            }
        }
    }
}
