/*
 * Grows the owner UISubPicture outward by moving each of its four absolute edges 5 × delta per
 * OnUpdateSync call. The first call snapshots the original edges, and reset copies them back.
 */
using UnityEngine;

internal class USScaleSubPicture:UIScript
{
	private UIRegion region;
	public USScaleSubPicture():base()
	{
	}
	public override void OnInit()
	{
		base.OnInit ();
	}
	public void reset()
	{
		UISubPicture opacityTemp=owner as UISubPicture;
		opacityTemp.region.left.mAbsolute=region.left.mAbsolute;
		opacityTemp.region.right.mAbsolute=region.right.mAbsolute;
		opacityTemp.region.top.mAbsolute=region.top.mAbsolute;
		opacityTemp.region.bottom.mAbsolute=region.bottom.mAbsolute;
		opacityTemp.region.SetDirty();

	}
	public void OnUpdateSync(float delta)
	{
		var temp=owner as UISubPicture;
		ScaleSubpicture(temp, delta * 5);
	}
	private void ScaleSubpicture(UISubPicture picture, float difference)
	{
		if(region==null)
		{
			UIRegion dregion=picture.region;
			region = new UIRegion();
			region.left.mAbsolute=dregion.left.mAbsolute;
			region.right.mAbsolute=dregion.right.mAbsolute;
			region.top.mAbsolute=dregion.top.mAbsolute;
			region.bottom.mAbsolute=dregion.bottom.mAbsolute;

		}
		// Example: delta 0.1 moves each edge 0.5 outward, so width and height each grow by 1.
		picture.region.left.mAbsolute-=difference;
		picture.region.right.mAbsolute+=difference;
		picture.region.top.mAbsolute-=difference;
		picture.region.bottom.mAbsolute+=difference;
		picture.region.SetDirty();
	}
}
