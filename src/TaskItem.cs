/*
 * Holds the shared data of task pickups. TaskPushInfo carries one push's details to listeners,
 * TaskItem is the base component with item identity, and DestroyListener reports its object's
 * destruction.
 */
using UnityEngine;
 

/// <summary>
/// GetPushInfo in TaskActionItem fills this; pushedItemId and taskAction are what finish conditions
/// match on.
/// </summary>
public class TaskPushInfo
{
    public TaskItem item;
    public string pushedItemId = null;
    public GSFOID oid = null;
    public TaskAction taskAction = null;
    public float animationLength = 0;
    public float x = 0;
    public float y = 0;
    public float z = 0;
    public int amount = 1;
    public bool isLocal = true;
}

public class TaskItem: MonoBehaviour {
	public string itemId = "def";
	public string instanceId = string.Empty;
	public string Name;
	public GSFOID gsfoid = new GSFOID(0);  
	public TaskAction TaskAction{get;set;}
    public QuestBase quest { get; set; }
}

public class DestroyListener : MonoBehaviour
{
    public delegate void onDestroyDelegate(Object pObject);
    public event onDestroyDelegate onDestroy;

    /// <summary>
    /// Passes the GameObject, not the component, and only when a subscriber exists.
    /// </summary>
    private void OnDestroy()
    {
        if (onDestroy != null)
        {
            onDestroy(gameObject);
        }
    }
}
