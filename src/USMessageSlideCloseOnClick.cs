/*
 * Holds back a click-to-close while the Prizes button is still growing, then slides the root frame
 * out with a tween and only then runs the inherited close.
 */
using UnityEngine;

class USMessageSlideCloseOnClick : USMessageCloseOnClick
{
	private bool mIsGrowing = false;
	private KeyCode mKey;
	private Vector2 mPos;
	
	private USGrowOnHover mGrow;

	public override void OnMouseClick (UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
	{
		UIWidget grow = owner.FindRootParentFrame().FindWidget("Prizes button");
		mGrow = (grow != null) ? grow.GetScript<USGrowOnHover>() : null;

		mKey = key;
		mPos = pos;

		if (mGrow != null && mGrow.isMoving)
		{
			mIsGrowing = true;
			return;
		}

		StartTween();
	}
	
	public override void OnUpdate (bool dimensionsChanged)
	{
		if (mIsGrowing == false)
			return;
		
		if (mGrow != null && mGrow.isMoving)
			return;
		
		mIsGrowing = false;
		
		StartTween();
	}
	
	private void StartTween()
	{
		USTween animation = owner.FindRootParentFrame().GetScript<USTween>();
		
		if (animation != null)
		{
			animation.Start(new Vector2(-650.0f, 0.0f), new Vector2(0.0f, 0.0f), 1.0f, TweenInterpolation.BackEaseIn, 0.0f,
				delegate()
				{
					// base reaches USMessageCloseOnClick's handler, not this override, with the
					// stored key and position.
					base.OnMouseClick(mKey, mPos);
				}
			);
		}
	}
}
