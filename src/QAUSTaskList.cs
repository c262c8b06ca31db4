using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("USXMLUI/Buttons/QA US Task List")]
public class QAUSTaskList : UIScript
{
	/// <summary>
	/// Number of list entries moved per scroll step.
	/// </summary>
	private const	int					cScrollAmount = 8;
	
	/// \brief	Offset in the task list.
	private			int					mScrollOffset;
	
	/// \brief	The oid of the NPC whose tasks are being displayed.
	private			GSFOID				mNpcOid;
	
	/// \brief	The quest list.
	private			List<GSFQuest>		mTaskList = new List<GSFQuest>();

    public override void OnInit()
	{
		// DisplayList removes its own listener after the first list, so only one response fills
		// mTaskList.
		NotificationService<List<GSFQuest>>.AddListener("GetTaskList", DisplayList);
		NotificationService<bool>.AddListener("ScrollUpTaskList", ScrollUp);
		NotificationService<bool>.AddListener("ScrollDownTaskList", ScrollDown);
		NotificationService<bool>.AddListener("DisplayAllNPCTasks", DisplayAllNPCTasks);
		NotificationService<bool>.AddListener("DisplayNearestNPCTasks", DisplayNearestNPCTasks);
		NotificationService<GSFOID>.AddListener("QACreateQuest", CreateQuest);
		
		// The request is issued after the listeners are registered so the reply reaches
		// DisplayList.
		NPCManager.Instance.GetDebugQuests();
	}
	
	/// <summary>
	/// Every listener added in OnInit is removed here; a remaining one would keep calling into a
	/// destroyed script.
	/// </summary>
	public override void OnDestroy()
    {
		NotificationService<List<GSFQuest>>.RemoveListener("GetTaskList", DisplayList);
		NotificationService<bool>.RemoveListener("ScrollUpTaskList", ScrollUp);
		NotificationService<bool>.RemoveListener("ScrollDownTaskList", ScrollDown);
		NotificationService<bool>.RemoveListener("DisplayAllNPCTasks", DisplayAllNPCTasks);
		NotificationService<bool>.RemoveListener("DisplayNearestNPCTasks", DisplayNearestNPCTasks);
		NotificationService<GSFOID>.RemoveListener("QACreateQuest", CreateQuest);
    }
	
	/// \fn		private void DisplayList(List<GSFQuest> taskList)
	/// \brief	Display the List of tasks for the NPCs.
	private void DisplayList(List<GSFQuest> taskList)
	{
		// Results are appended to mTaskList, so a second response would duplicate entries; the
		// listener is dropped first.
		NotificationService<List<GSFQuest>>.RemoveListener("GetTaskList", DisplayList);
		
		List<GSFOID>	childOids = new List<GSFOID>();
		foreach (GSFQuest quest in taskList)
		{
			if ((quest.children != null) && (quest.children.Count > 0))
			{
				foreach (GSFQuest childQuest in quest.children)
				{
					if (!childOids.Contains(childQuest.oid))
					{
						childOids.Add(childQuest.oid);
					}
				}
			}
		}
		
		// Only top-level quests are kept: any quest listed as another quest's child is skipped.
		foreach (GSFQuest quest in taskList)
		{
			if (!childOids.Contains(quest.oid))
			{
				mTaskList.Add(quest);
			}
		}

		// Sorted by numeric oid ascending so the list order is stable.
		mTaskList.Sort(CompareQuest);		

		DisplayTasks();
		owner.BringToFront();
	}
	
	/// \fn		private int CompareQuest(GSFQuest quest1, GSFQuest quest2)
	/// \brief	Compare the 2 quests quest1 and quest2. Return -1 if quest1 is
	/// 		less than quest2. Return 0 if both quests are equal. Return 1 if
	/// 		quest1 is greater than quest2.
	private int CompareQuest(GSFQuest quest1, GSFQuest quest2)
	{
		// Explicit comparisons avoid the overflow that subtracting two longs could cause.
		long quest1Id = quest1.oid.ToLong();
		long quest2Id = quest2.oid.ToLong();
		if (quest1Id < quest2Id)
		{
			return -1;
		}
		else if (quest1Id == quest2Id)
		{
			return 0;
		}
		
		return 1;
	}

	/// \fn		private void ScrollUp(bool param)
	/// \brief	Scroll the quest list up.
	private void ScrollUp(bool param)
	{
		// Offset grows by 8 while at least 8 entries lie past it; with 20 entries offsets run 0,
		// 8, 16.
		if (mScrollOffset < mTaskList.Count - cScrollAmount)
		{
			mScrollOffset += cScrollAmount;
			DisplayTasks();
		}
	}
	
	/// \fn		private void ScrollDown(bool param)
	/// \brief	Scroll the quest list down.
	private void ScrollDown(bool param)
	{
		// Offset only returns through multiples of 8, so it never goes below 0.
		if (mScrollOffset > 0)
		{
			mScrollOffset -= cScrollAmount;
			DisplayTasks();
		}
	}

	/// \fn		private void DisplayAllNPCTasks(bool param)
	/// \brief	Display all of the NPC tasks.
	private void DisplayAllNPCTasks(bool param)
	{
		mScrollOffset = 0;
		// A null NPC oid means DisplayTasks shows every task.
		mNpcOid = null;
		DisplayTasks();
	}

	/// \fn		private void DisplayNearestNPCTasks(bool param)
	/// \brief	Get the NPC that is closest to the player and display its tasks.
	private void DisplayNearestNPCTasks(bool param)
	{
		float			nearestDistance = 0;
		Vector3			playerPosition	= PlayerController.Instance.position;

		mScrollOffset = 0; 
		GameObject npcParent = GameObject.Find("_NPC_Parent");
		if (npcParent != null)
		{
			int				numChildren		= npcParent.transform.GetChildCount();
			int				nearestNpcIndex	= 0;
			for (int c = 0; c < numChildren ; c++)
			{
				GameObject		child = npcParent.transform.GetChild(c).gameObject;
				float			dist = (child.transform.position - playerPosition).magnitude;
				// The first child seeds the nearest distance; later children replace it only when
				// strictly closer.
				if ((c == 0) || (dist < nearestDistance))
				{
					nearestNpcIndex = c;
					nearestDistance = dist;
				}
			}
		
			NPCController np = npcParent.transform.GetChild(nearestNpcIndex).gameObject.GetComponent<NPCController>();
			// An NPC without an NPCController gets oid 0.
			mNpcOid = (np != null) ? np.currentNpc : new GSFOID(0);
		}
		else{
			// no npcs loaded
			mNpcOid = new GSFOID(0);
		}

        GameObject buildingParent = GameObject.Find("_Building_Parent");
        if (buildingParent != null)
        {
            int numChildren = buildingParent.transform.GetChildCount();
            for (int c = 0; c < numChildren; c++)
            {
                GameObject child = buildingParent.transform.GetChild(c).gameObject;
                BuildingTaskHandler handler = child.GetComponentInChildren<BuildingTaskHandler>();
                if (handler != null)
                {
                    float dist = (handler.transform.position - playerPosition).magnitude;
                    // A building task handler replaces the nearest NPC only when strictly closer;
                    // with no NPCs nearestDistance stays 0, so no building can win.
                    if (dist < nearestDistance)
                    {
                        nearestDistance = dist;
                        mNpcOid = handler.oid;
                    }
                }
            }
        }

		DisplayTasks();
	}

	/// \fn		private void DisplayTasks()
	/// \brief	Display the tasks for the set NPCs.
	private void DisplayTasks()
	{
		string		taskList = string.Empty;
		int			idx = 0;
		for (int c = 0 ; c < mTaskList.Count ; c++)
		{
			if ((mNpcOid == null) || (mTaskList[c].parentId == mNpcOid))
			{
				idx++;
				// The first mScrollOffset matching tasks are skipped; the rest are listed
				// comma-separated.
				if (idx > mScrollOffset)
				{
					taskList = taskList + mTaskList[c].oid.ToString() + ", ";
				}
			}
		}
		
		UITextArea ta = owner as UITextArea;
		if (ta != null) ta.text = taskList;
	}
	
	/// \fn		private void CreateQuest(GSFOID taskOid)
	/// \brief	Create and trigger the webservice call to the server to create the quest.
	private void CreateQuest(GSFOID taskOid)
	{
		// Only tasks already in the fetched list can be created; otherwise a warning dialog
		// appears.
		GSFQuest		quest = mTaskList.Find((GSFQuest task) => {return task.oid == taskOid;});
		if (quest != null)
		{
			NPCManager.Instance.DebugCreateQuest(taskOid);
			// Adding USDestroyFrameParent and invoking its click closes the owning frame after the
			// request.
			USDestroyFrameParent spc = owner.AddScript<USDestroyFrameParent>();
			spc.OnMouseClick(0, Vector2.zero);
		}
		else
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "No such task");
		}
	}
}
