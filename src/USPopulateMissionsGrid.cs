/*
 * Mission grid that builds one item for each mission that MissionController reports as valid. Each
 * item gets a hover tween, an icon or NPC portrait, and a USMissionIconHandler. After building,
 * the grid turns paging on or off depending on the page count. When a cycle event name is
 * serialized in, CheckForCycling is registered for that event, and OnDestroy unregisters it.
 */
using System.Collections.Generic;
using UnityEngine;

public class USPopulateMissionsGrid : USPopulateGrid
{
    private bool mLastPageReached;
    private EventDelegate mCycleEvent;
    
    protected override void OnFinishedLoading(object param)
    {
        InitGrid();
    }
    
    protected override void PopulateGrid()
    {
        int index = 0;
        foreach (KeyValuePair<GSFOID,MissionController.Mission> pair in MissionController.Instance.missions)
        {
            if(MissionController.Instance.ValidMission(pair.Value))
            {
                // index is pre-incremented only for valid missions, so items are numbered 1, 2, 3
                // with no gaps even when invalid missions are skipped, and it ends as the count of
                // items built.
                UIWidget item = mGrid.AddWidget<UIWidget>("Grid Item " + (++index), false);
                item.SerializeFrom(mGrid.gridItemTemplate);
                
                //Add event dispatcher on init
                USEventDispatcher eventDispatcher = item.AddScript<USEventDispatcher>();
                TreeNode eventDispatcherParameters = new TreeNode();
                // The dispatcher's event name and the receiver's MissionTween{index}: Hover key
                // share the same index, which ties each item's hover tween to its own dispatcher.
                eventDispatcherParameters.AddChild("Event","MissionTween"+index);
                eventDispatcher.SerializeFrom(eventDispatcherParameters);
                
                //receive event on hover with tween transition
                USEventReceiver receiver = item.AddScript<USEventReceiver>();
                TreeNode receiverParameter = new TreeNode();
                TreeNode receiverTweenEvent = receiverParameter.AddChild("USTweenEvent","MissionTween"+index+": Hover");
                // On hover the item tweens by (0, -10) over 0.8, with elastic easing in both
                // directions.
                receiverTweenEvent.AddChild("Tween", new Vector2(0,-10));
                receiverTweenEvent.AddChild("Duration", 0.8f);
                receiverTweenEvent.AddChild("Tween In", "ElasticEaseOut");
                receiverTweenEvent.AddChild("Tween Out", "ElasticEaseOut");
                receiverTweenEvent.AddChild("Edges", "All");
                receiver.SerializeFrom(receiverParameter);
                
                UIWidget backdrop = item.FindWidget("Mission Image Ring");
                if (backdrop != null)
                {
                    // Layer order: the ring sits one above the grid and the icon or NPC picture
                    // two above, which keeps the picture on top of the ring.
                    backdrop.layer = mGrid.layer + 1;
                }
                
                UIPicture picture = item.FindWidget("Icon") as UIPicture;
                if (picture != null)
                {
                    // Exactly one of Icon and NPC is shown: Icon when npcName is empty, NPC
                    // otherwise.
                    if (pair.Value.npcName == string.Empty)
                    {
                        picture.layer = mGrid.layer + 2;
                        picture.visible = true;
                        picture.LoadTexture(pair.Value.image);
                    }
                    else
                    {
                        picture.visible = false;
                    }
                }
                
                UIPicture npc = item.FindWidget("NPC") as UIPicture;
                if (npc != null)
                {
                    if (pair.Value.npcName != string.Empty)
                    {
                        npc.layer = mGrid.layer + 2;
                        npc.visible = true;
                        npc.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + pair.Value.npcName + ".png");
                    }
                    else
                    {
                        npc.visible = false;
                    }
                }
                
                USMissionIconHandler script = item.AddScript<USMissionIconHandler>();
                script.missionOID = pair.Key;
            }
        }
        // The page count uses only the valid missions that got an item; with 6 of them and a 2x2
        // grid it is (6-1)/4+1 = 2.
        int numPages = (index - 1) / (mGrid.rows * mGrid.columns) + 1;
        
        // With no valid missions, index is 0, and (0-1)/4+1 is 1 for a 2x2 grid because integer
        // division truncates toward zero, so paging is disabled.
        EventReceiver.TriggerEvent(numPages > 1 ? "EnablePaging" : "DisablePaging", true);
    }

    public override void OnDestroy()
    {
        if (mCycleEvent != null)
        {
            EventReceiver.UnregisterEvent(mCycleEvent);
        }
    }
    
    //
    // Public functions
    //

    public void CheckForCycling(object param)
    {
        // Every call first strips USTween scripts from all items; param must be a boxed bool, or
        // the cast throws.
        if (mGrid != null && mGrid.children != null)
        {
            foreach (UIWidget child in mGrid.children)
            {
                child.RemoveScript<USTween>();
            }
            bool lastPage = (bool)param;
            // Only false values count: the first sets mLastPageReached, and the next resets it and
            // moves the grid by the negated displayIndex. True values leave the flag unchanged.
            if (!lastPage)
            {
                if (!mLastPageReached)
                {
                    mLastPageReached = true;
                }
                else
                {
                    mLastPageReached = false;
                    UpdateGrid(Vector2.zero - mGrid.displayIndex);
                }
            }
        }
    }
    
    //
    // Serialize functions
    //

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        // Only a node tagged CycleEvent registers the cycle callback, under the event name that
        // node holds.
        if (node.TagIs("CycleEvent"))
        {
            mCycleEvent = new EventDelegate();
            mCycleEvent.eventName = node.AsString();
            mCycleEvent.callback = CheckForCycling;
            EventReceiver.RegisterEvent(mCycleEvent);
        }
        
    }
}
