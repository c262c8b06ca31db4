/*
 * Base for the sync notifies: it passes the request up and sets the header's service class to
 * SyncServer.
 */
using UnityEngine;

public class GSFSyncNotify: GSFNotifyMsg
{
    public GSFSyncNotify( GSFNotifyMsg.GSFRequest request) : base(  request )
    {
        header.svcClass = (int)ServiceClass.SyncServer;         
    }
}
