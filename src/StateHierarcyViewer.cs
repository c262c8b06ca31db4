/******************************************************************************
 * File: StateHierarcyViewer.cs
 * 
 * This script illustrate how to retrieve the state hierarchy from the Quest Editor Tool,
 * and populate the hierarchy into the the tree view.
 * 
 *****************************************************************************/

using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Builds a lazily expanded tree of quest rule properties, then colours its items with the player's
/// rule instances and quest states as server replies arrive.
/// </summary>
public class StateHierarcyViewer : MonoBehaviour
{
	public TreeViewControl m_myTreeView; 
	
	/// <summary>
	/// Sets up the tree view and sends the first server request; nothing is shown until
	/// GetRuleInfoHandler runs.
	/// </summary>
	public void Start()
	{
		m_myTreeView = gameObject.GetComponent<TreeViewControl>();
		
		if (null == m_myTreeView) {
			Debug.LogError("Use the tree view menu to add the control");	
			return;
		}
		
		m_myTreeView.example = false;
		m_myTreeView.DisplayOnGame = true;
		
		m_myTreeView.Width = 500;
		m_myTreeView.Height = 450;
		m_myTreeView.X = 2;
		m_myTreeView.Y = 17;
		
		// Replies arrive in GetRuleInfoHandler, which builds the top of the tree.
		QuestManager.Instance.GetRuleInfo(new GSFOID(SESSION_ID), false, null, GetRuleInfoHandler, null);
	}
	
	public void OnGUI()
	{
		if (null != m_myTreeView && null != m_myTreeView.SelectedItem)
		   if (!string.IsNullOrEmpty(m_myTreeView.SelectedItem.Header))
		   {
		   }
	}
	
	
	private const string CHILDREN = "Children";
	private const string MAPS = "Maps";
	private const string UNLOCK_MAPS = "Unlock Maps";
	private const string INSTANCES = "Instances";
	private const long SESSION_ID = 311029849268251060;
	
	/// <summary>
	/// Both maps are filled only by PopulateNode, which calls Dictionary.Add; that throws if a
	/// header or quest ID repeats anywhere in the tree, so each must be unique across it.
	/// </summary>
	private	Dictionary<string,TreeViewItem> hierarchyMap = new Dictionary<string, TreeViewItem>();
	private	Dictionary<GSFOID,TreeViewItem> questIdMap = new Dictionary<GSFOID, TreeViewItem>();
	
	/// <summary>
	/// The returned property is wrapped in a synthetic root whose only Children entry is that
	/// property, so the server's top node appears as one child under a "State Hierarchy" header.
	/// </summary>
	void GetRuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleInfoSvc.GSFResponse result = (GSFGetRuleInfoSvc.GSFResponse)response.Body;
		
		// Populate the root property
		List<GSFRuleProperty> properties = new List<GSFRuleProperty>();
		properties.Add(result.property);
		
		List<string> hierarchy = new List<string>();
		hierarchy.Add("State Hierarchy");
		
		GSFRuleProperty root = new GSFRuleProperty();
		root.components = hierarchy;
		root.childrenGroup = new Dictionary<string, List<GSFRuleProperty>>();
		root.childrenGroup[CHILDREN] = properties;
		
		m_myTreeView.RootItem.DataContext = root;
		// Only the root's direct children get items here; deeper levels are added by
		// PopulateChildren when a node is expanded.
		PopulateNode(m_myTreeView.RootItem);
		m_myTreeView.RootItem.onExpandedChanged+= PopulateChildren;
		m_myTreeView.RootItem.IsExpanded = true;
	}
	
	/// <summary>
	/// Does nothing if no tree item has this hierarchy string yet, so instances for unexpanded
	/// branches are dropped.
	/// </summary>
	private void AddInstanceByHierarchy(GSFRuleProperty node, TreeViewItem.TreeItemAdditionalState state)
	{
		string hierarchy = RulePropertyParser.GetHierarchy(node.components);
		if(hierarchyMap.ContainsKey(hierarchy))
		{
			TreeViewItem viewItem = hierarchyMap[hierarchy];
			AddInstance(node,viewItem,state);
		}
	}
	
	private void AddInstanceByQuestId(GSFRuleProperty node, GSFOID questId, TreeViewItem.TreeItemAdditionalState state)
	{
		if(questIdMap.ContainsKey(questId))
		{
			AddInstance(node,questIdMap[questId],state);
		}
	}
	
	/// <summary>
	/// Instances are kept in the item's own childrenGroup under INSTANCES. A repeated ID is
	/// skipped, and the state is added only when the instance is added, so each stored instance has
	/// one matching state entry.
	/// </summary>
	private void AddInstance(GSFRuleProperty node,TreeViewItem treeNode, TreeViewItem.TreeItemAdditionalState state)
	{
		GSFRuleProperty item = (GSFRuleProperty)treeNode.DataContext;
		if (item.childrenGroup.ContainsKey(INSTANCES))
		{
			List<GSFRuleProperty> instances = item.childrenGroup[INSTANCES];
			GSFRuleProperty foundInstance = instances.Find((GSFRuleProperty p) => 
			{
				return p.ID == node.ID;
			});
			if(foundInstance == null)
			{	
				instances.Add(node);
				treeNode.AdditionalStateVariables.Add(state);
			}
		}
		else
        {
            List<GSFRuleProperty> instances = new List<GSFRuleProperty>();
			item.childrenGroup[INSTANCES] = instances;
            instances.Add(node);
			treeNode.AdditionalStateVariables.Add(state);
        }
	}
	
	/// <summary>
	/// Sets the item's header from the property's components, then adds one child item per Children
	/// entry in hierarchy-string order.
	/// </summary>
	private	void PopulateNode(TreeViewItem node)
	{
        SortedDictionary<string,GSFRuleProperty> sort = new SortedDictionary<string, GSFRuleProperty>();
		GSFRuleProperty p = (GSFRuleProperty)node.DataContext;
		node.Header = RulePropertyParser.GetHierarchy(p.components);
		
        if (p.childrenGroup.ContainsKey(CHILDREN))
        {
            foreach (GSFRuleProperty child in p.childrenGroup[CHILDREN])
            {
                string hierarchy = RulePropertyParser.GetHierarchy(child.components);
                // SortedDictionary.Add throws if two siblings share a hierarchy string.
                sort.Add(hierarchy,child);
            }
			
			foreach (KeyValuePair<string,GSFRuleProperty> kv in sort)
			{
					bool isUnlocked = false;
				
					foreach(string key in kv.Value.properties.Keys)
					{
						switch(key)
						{
						case "Unlocked":
							// A value TryParse cannot read, such as "yes", leaves isUnlocked
							// false; "True" or "true" set it true.
							bool.TryParse(kv.Value.properties[key], out isUnlocked);
							break;
						default:
                            break;
						}
					}
					
					TreeViewItem item = node.AddItem(kv.Key, false, isUnlocked);
	                item.DataContext = kv.Value;
	                item.onExpandedChanged += PopulateChildren;
					hierarchyMap.Add (kv.Key, item);
					
					questIdMap.Add(kv.Value.ID, item);
			}
        }
	}
	
	/// <summary>
	/// Runs on every expansion change and returns at once on collapse.
	/// </summary>
	private	void PopulateChildren(TreeViewItem node)
	{
		if (!node.IsExpanded)
			return;

        if (node.DataContext != null)
        {
            GSFRuleProperty dataNode = (GSFRuleProperty)node.DataContext;

            if (dataNode.childrenGroup.ContainsKey(CHILDREN))
            {
                foreach (GSFRuleProperty subNode in dataNode.childrenGroup[CHILDREN])
                {
                    string hierarchy = RulePropertyParser.GetHierarchy(subNode.components);
                    foreach (TreeViewItem childNode in node.Items)
                    {
                        if (childNode.Header == hierarchy)
                        {
                            // The HasChildItems check stops a second expansion from re-adding
                            // items that are already there.
                            if (!childNode.HasChildItems())
                            {
                                PopulateNode(childNode);
                            }
                        }
                    }
                }
           }
         }
		
		// A fresh instance request is sent on each expansion, so colours follow the branches
		// populated so far.
		QuestManager.Instance.GetRuleInstanceInfo(ClientManager.Instance.player.oid, null, null, false,null,GetRuleInstanceInfoHandler, null);
	}
	
	/// <summary>
	/// Chains the requests: instance states are marked first, then the mission history is
	/// requested.
	/// </summary>
	void GetRuleInstanceInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleInstanceInfoSvc.GSFResponse result = (GSFGetRuleInstanceInfoSvc.GSFResponse)response.Body;

		UpdateInstanceTree(result.property);

		MissionController.Instance.GetMissionsByStatus(GSFGetPlayerQuestAction.ALL, Int32.MaxValue, 0, GetPlayerQuestHistory);
	}

    /// <summary>
    /// Walks the instance tree depth first and marks each node whose hierarchy already has a tree
    /// item as GREEN.
    /// </summary>
    private void UpdateInstanceTree(GSFRuleProperty node)
    {
		AddInstanceByHierarchy(node, TreeViewItem.TreeItemAdditionalState.GREEN);
				
        if (node.childrenGroup.ContainsKey(CHILDREN))
        {
            foreach (GSFRuleProperty child in node.childrenGroup[CHILDREN])
            {
                UpdateInstanceTree(child);
            }
        }
    }

	/// <summary>
	/// Only missions whose quest has a tree item are used.
	/// </summary>
	private void GetPlayerQuestHistory(GSFGetPlayerMissionsSvc.GSFResponse response)
	{
		foreach(GSFPlayerQuest pQuest in response.playerMissions)
		{
			if(questIdMap.ContainsKey(pQuest.quest.oid))
			{
				// A state name not listed below keeps BLANK.
				TreeViewItem.TreeItemAdditionalState state = TreeViewItem.TreeItemAdditionalState.BLANK;
				switch(pQuest.questStateName)
				{
					case "AVAILABLE" :
						state = TreeViewItem.TreeItemAdditionalState.GREEN;
						break;
					case "ACCEPTED" :
						state = TreeViewItem.TreeItemAdditionalState.YELLOW;
						break;
					case "STARTED" :
						state = TreeViewItem.TreeItemAdditionalState.RED;
						break;
					case "FAILED" :
						state = TreeViewItem.TreeItemAdditionalState.PINK;
						break;
					case "COMPLETED" :
						state = TreeViewItem.TreeItemAdditionalState.ORANGE;
						break;
					case "CLOSED" :
						state = TreeViewItem.TreeItemAdditionalState.PURPLE;
						break;
					case "CLOSED ABANDONED" :		
						state = TreeViewItem.TreeItemAdditionalState.MAGENTA;
						break;
					default :
						break;
				}

				// The placeholder property carries only the player-quest oid as its ID, so each
				// player quest is stored once under its quest's item.
				GSFRuleProperty p = new GSFRuleProperty();
				p.ID = pQuest.oid;
				AddInstanceByQuestId(p, pQuest.quest.oid, state);
			}
		}
	}
}
