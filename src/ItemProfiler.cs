/*
 * Shows each object in itemParentGOs, one at a time, at a fixed position while the Unity Profiler
 * logs to a file named with the start time. Start parks and hides every object, enables profiling,
 * then begins a chain of ItemSnapshot calls. Each call shows the next object and schedules its
 * hiding after half the interval and the next call after the full interval. The last call
 * schedules Quit, which turns profiling off. mCurrIdx is shared: it always points one past the
 * object most recently shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemProfiler : MonoBehaviour {

	public enum ItemCategoryType {
		Electronics,
		Furniture,
		Outdoor,
		SpringtimeYard
	}
	
	/// <summary>
	/// Only read by FillItemCategoryGOS, which compares it with parent object names.
	/// </summary>
	public ItemCategoryType itemCategoryType;	
	private GameObject[] maGOs;
	public List<GameObject> itemParentGOs=new List<GameObject>();
	private Vector3 mItemPosition=new Vector3(2969.5f,3009.5f,2987.3f);
	private int mCurrIdx=0;
	private GameObject mCurrItem;
	/// <summary>
	/// With 6 seconds, each object is visible for 3 seconds and hidden for 3 before the next one
	/// appears.
	/// </summary>
	private float mDelayInterval=6f;
	private float mRotationSpeed=100f;
		
	// Use this for initialization
	void Start () {
		string date=System.DateTime.Now.ToString("yyyyMMddHHmmss");
		Profiler.logFile="ItemProfiler"+date+".txt";
		
		// Every object is moved and hidden first, so only the one ItemSnapshot activates is
		// visible.
		foreach(GameObject i in itemParentGOs){
			i.transform.position=mItemPosition;
			i.SetActiveRecursively(false);	
		}
		
		Profiler.enabled=true;
		
		// With an empty list nothing is shown and profiling stays on, since Quit is never
		// scheduled.
		if(itemParentGOs.Count>0)
			ItemSnapshot();
		
	}
	
	void Update(){		
		// mCurrIdx - 1 is the object last shown; it spins about its own up axis at 100 degrees per
		// second, including after DeactivateItem hides it.
		if(mCurrIdx>0)
			itemParentGOs[mCurrIdx-1].transform.Rotate(Vector3.up*Time.deltaTime*mRotationSpeed);		
	}
	
	/// <summary>
	/// Collects every scene object whose direct parent is named exactly like the chosen category
	/// and appends it to itemParentGOs, so repeated calls add duplicates.
	/// </summary>
	private void FillItemCategoryGOS(){
		maGOs=FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach(GameObject i in maGOs){
			if(i.transform.parent!=null&&
				i.transform.parent.name.Equals(itemCategoryType.ToString()))
				itemParentGOs.Add(i);
		}
	
	}
	
	private void ItemSnapshot(){
		// Hides the previous object in case DeactivateItem has not run yet.
		if(mCurrIdx>0)
			itemParentGOs[mCurrIdx-1].SetActiveRecursively(false);
			
		mCurrItem=itemParentGOs[mCurrIdx];	
		mCurrItem.SetActiveRecursively(true);
		
		mCurrItem.transform.position=mItemPosition;
		
		// Advanced before the end check, so the comparison below asks whether any object is left
		// after this one.
		mCurrIdx++;
		
		// Invoke takes method names as strings, so renaming these methods silently breaks the
		// chain.
		if(mCurrIdx<itemParentGOs.Count){
			Invoke("DeactivateItem",mDelayInterval/2);	
			Invoke("ItemSnapshot",mDelayInterval);
		}else{
			Invoke("DeactivateItem",mDelayInterval/2);	
			Invoke("Quit",mDelayInterval);	
		}
	}
	
	private void DeactivateItem(){
		mCurrItem.SetActiveRecursively(false);	
	}
	
	private void Quit(){
		Profiler.enabled=false;		
	}
	
}
