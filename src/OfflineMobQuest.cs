/// <summary>
/// Handles a quest-complete notification for multiplayer quests. Begin requests the quest template
/// by objectId2 and ends at once; the rest runs in callbacks, and non-multiplayer templates stop
/// there. Otherwise the details load through a LoadQueue, then the first image whose name contains
/// "icon" becomes the NPC texture; either way a FrameUpdate listener starts. Each frame, for up to
/// 10 seconds, it requests the asset of every pending award and adds new ones to awardSet. Once
/// both experience and money are seen, it removes the listener and pending awards and calls
/// CompleteOffline.
/// </summary>
public class OfflineMobQuest : QueueableObject
{
    Mobquest mQuest;
    GSFOID mTemplateId;
    GSFOID mInstanceId;
    const float mTimeOut = 10;
    float mStartTime;
    bool mGotMoney;
    bool mGotXp;
    bool mDone;


    public OfflineMobQuest(Notification questComplete)
    {
        mQuest = new Mobquest();
        mTemplateId = questComplete.objectId2;
        mInstanceId = questComplete.objectId;
        
    }
    public override void Begin()
    {
        QuestManager.Instance.GetQuestById(mTemplateId, HandleQuestInfo);
        End();
    }

    void HandleQuestInfo(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestByIdSvc.GSFResponse questResponse = (GSFGetQuestByIdSvc.GSFResponse)response.Body;

        if (!questResponse.quest.isMultiplayer)
        {
            return;
        }

        mQuest.awardSet = new System.Collections.Generic.List<GSFQuestAwardElement>();
        mQuest.template = questResponse.quest;
        mQuest.playerQuestId = mInstanceId;

        LoadQuestDetails detailsLoader = new LoadQuestDetails(mQuest);
        detailsLoader.lastInQueue = true;
        LoadQueue queue = new LoadQueue("OfflineMobquest" + mQuest.template.oid);
        queue.mCallback = HandleJson;
        queue.AddLoadCommand(detailsLoader);

    }

    void HandleJson(LoadQueue queue, bool wasCancelled, object param)
    {
        System.Collections.Generic.List<GSFAsset> img;
        
        if (mQuest.template.assetMap.TryGetValue("Images", out img))
        {
            int found = 0;
            foreach (GSFAsset i in img)
            {
                if (i.resName.ToLower().Contains("icon"))
                {
					Debugger.LogComment(i.resName); // this is the portrait.

                    found++;
                    DownloadManager.LoadAsset(i, OnPortraitLoaded, typeof(UnityEngine.Texture2D), null,false);
                    break;
                }
            }

            if (found == 0)             // fail so move on;
            {
                    Debugger.LogWarning("no portrait is found " + mTemplateId.ToString()); 
                    AddFrameUpdate();
            }
        }
        else
        {
            AddFrameUpdate();
        }
    }

    void AddFrameUpdate()
    {
        mStartTime = UnityEngine.Time.time;
        NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
    }

    void OnPortraitLoaded(string path, object texture, object param)
    {
       
        if (texture != null)
        {
            mQuest.npcTexture = texture as UnityEngine.Texture2D;
        }

        AddFrameUpdate();
    }

    void FrameUpdate(float time)
    {
        if (UnityEngine.Time.time > mStartTime + mTimeOut)
	  	{
            Debugger.LogComment("TIMES UP!");
            NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
	  	}
      
        CheckAwards();
    }

    void CheckAwards()
    {
	    if (QuestManager.Instance.pendingAwards.ContainsKey(mQuest.playerQuestId)) 
	    {
		    foreach (Notification n in QuestManager.Instance.pendingAwards[mQuest.playerQuestId])
		    {
                System.Collections.Generic.List<GSFOID> oids = new System.Collections.Generic.List<GSFOID>();
                oids.Add(n.objectId);
                QuestManager.Instance.GetAssetsByOIDs(oids, HandleAwardAsset, null);
		    }

	    }
   }

   void HandleAwardAsset(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
   {
        GSFGetAssetsByOIDsSvc.GSFRequest assetRequest = (GSFGetAssetsByOIDsSvc.GSFRequest)request.Body;
        GSFGetAssetsByOIDsSvc.GSFResponse getAssetResponse = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;

        if (getAssetResponse.assets.Count == 0)
        {
            return;
        }
        object type = PlayerStatsUpdater.Instance.GetStatTypeFromOID(getAssetResponse.assets[0].oid);
        if (type == null)
        {
            return;
        }

        GSFQuestAwardElement element = new GSFQuestAwardElement();
        element.asset = getAssetResponse.assets[0];

        if (QuestManager.Instance.pendingAwards.ContainsKey(mQuest.playerQuestId)) 
        {
            foreach (Notification n in QuestManager.Instance.pendingAwards[mQuest.playerQuestId])
		    {
                if (n.objectId == assetRequest.oids[0])
                {
                    element.oid = n.objectId;
                    element.delta = n.quantity;
                }
            }
        }
        if (!mQuest.awardSet.Exists(existing => existing.oid == assetRequest.oids[0]))
        {
            mQuest.awardSet.Add(element);
        }

        GSFPlayerStatsType.GSFValue statType = (GSFPlayerStatsType.GSFValue)((int)type);
        switch (statType)
        {
            case GSFPlayerStatsType.GSFValue.EXPERIENCE:
                 mGotXp = true;
                 break;
             case GSFPlayerStatsType.GSFValue.MONEY:
                 mGotMoney = true;
                 break;
         }
   
         if (!mDone)
         {
             if (mGotXp && mGotMoney)
             {
                mDone = true;
                Debugger.LogWarning("Show Award UI");

                 NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
                 QuestManager.Instance.pendingAwards.Remove(mQuest.playerQuestId);
                 
                 QuestManager.Instance.CompleteOffline(mQuest);
             }
         }
   }
}
