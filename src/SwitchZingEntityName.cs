/*
 * Anchors a name label at the top of its GameObject's capsule or box collider, and shows the label
 * only while both ShowAll and visible hold. Clearing update freezes the label. For a quarter
 * second Calculate keeps tracking and recording the position, and after that it reuses the last
 * recorded one.
 */
using UnityEngine;

public class SwitchZingEntityName : EntityName
{
	BoxCollider boxCollider = null;
	CapsuleCollider capsuleCollider = null;
	private float mStopTime = 0;
	private bool mUpdate = true;
	private Vector3	mStopPos = Vector3.zero;
	
	public bool update
	{
		set 
		{
			mUpdate = value;
			mStopTime = Time.time;
		}
	}
	
	public new void OnEnable()
	{
		base.OnEnable();
		screenOffset = 11;
		offset = new Vector3(0, 0, 0);

		capsuleCollider = gameObject.GetComponent<CapsuleCollider>();		
		// A capsule collider takes precedence. A box collider is looked up only when no capsule
		// exists.
		if (capsuleCollider == null)
		{
			//  get collider, need for comparison
			boxCollider = gameObject.GetComponent<BoxCollider>();
			if (boxCollider == null)
				Debugger.LogWarning("BoxCollider is not attached to " + gameObject.name);	
		}
	}
	
	private	void	Update ()
	{
		if (mLabel == null || UIManager.Instance == null) { return; }		
		
		//  Manage visibility based on ShowAll
		if (ShowAll && visible && !mLabel.visible)
			mLabel.visible = true;
		else if (!ShowAll || !visible)
		{
		    if ( mLabel.visible )
				mLabel.visible = false;
		}
	}
	
	protected override void Calculate()
	{
		// Example: update cleared at time 10 keeps tracking until 10.25, and from then on the
		// anchor stays at mStopPos.
		if ( !mUpdate && Time.time > (mStopTime + 0.25f))
		{
			Calculate(mStopPos);
			return;
		}
		Vector3 entityPos = Vector3.zero;
		if (capsuleCollider == null && boxCollider == null)
		{
			Calculate(Vector3.zero);
		}
		else if ( capsuleCollider != null)
		{
			entityPos = capsuleCollider.bounds.center;
				// Adding half the height lifts the anchor from the bounds centre to the top of the
				// collider.
				entityPos.y += (capsuleCollider.height * 0.5f);
			entityPos += offset;
			
			Calculate(entityPos);
		}
		else
		{
			entityPos = boxCollider.bounds.center;
				entityPos.y += (boxCollider.size.y * 0.5f);
			entityPos += offset;		
			
			Calculate(entityPos);
		}
		
		if ( !mUpdate )
		{
			mStopPos = entityPos;
		}
	}
}
